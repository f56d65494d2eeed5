// Stand-in for the Unity engine: Transform and RectTransform, in 2D with z turns only.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Children follow their parent's position, scale (a negative one flips) and z turn.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        float localTurn;

        public Transform parent
        {
            get { return parentTransform; }
        }

        /// <summary>
        /// Keeps the local values, so the child takes its place under the new parent.
        /// </summary>
        public void SetParent(Transform parent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            // Unity's SetParent(parent) keeps the world position and recomputes the local values;
            // this stub keeps the local values instead, so the world position changes.
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        float Turn
        {
            get { return localTurn + (parentTransform == null ? 0 : parentTransform.Turn); }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, Turn); }
            // Only z is kept here, and the x and y of the value are ignored, whereas Unity applies
            // all three angles.
            set { localTurn = value.z - (parentTransform == null ? 0 : parentTransform.Turn); }
        }

        internal Vector3 lossyScale
        {
            get
            {
                var s = parentTransform == null ? new Vector3(1, 1, 1) : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = Rotate(new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z), localTurn) + localPosition;
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        /// <summary>
        /// A zero scale gives zero on that axis, not NaN.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Rotate((parentTransform == null ? point : parentTransform.InverseTransformPoint(point)) - localPosition, -localTurn);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        static Vector3 Rotate(Vector3 p, float degrees)
        {
            var r = degrees * Mathf.PI / 180;
            var cos = (float)System.Math.Cos(r);
            var sin = (float)System.Math.Sin(r);
            return new Vector3(p.x * cos - p.y * sin, p.x * sin + p.y * cos, p.z);
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }
}

// Stand-in for the Unity engine: time, screen, application, input, camera, sprites and colliders.
// Nothing is drawn; the host sets the input, the screen size and the camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name)
        {
            Host.LoadLevel(name);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// The host holds the mouse button and presses keys; a press and a release show for one frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static bool mouseHeld;
        static bool mouseHeldBefore;
        static readonly HashSet<string> keysDown = new HashSet<string>();

        /// <summary>
        /// Only button 0 reads as held, unlike Unity, which also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetMouseButton(button) && !mouseHeldBefore;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !mouseHeld && mouseHeldBefore;
        }

        public static bool GetKeyDown(string name)
        {
            return keysDown.Contains(name);
        }

        public static void PressKey(string name)
        {
            keysDown.Add(name);
        }

        internal static void EndFrame()
        {
            mouseHeldBefore = mouseHeld;
            keysDown.Clear();
        }
    }

    /// <summary>
    /// An orthographic camera: orthographicSize world units from the screen's middle to its top.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Returns any Camera found, unlike Unity, which returns the first enabled camera
            // tagged MainCamera.
            get { return (Camera)Object.FindObjectOfType(typeof(Camera)); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Ignores camera rotation and returns the point's own z, unlike Unity, which projects
            // through the camera and gives z as the distance from it.
            var pixels = Screen.height / (2 * orthographicSize);
            var offset = (position - transform.position) * pixels;
            return new Vector3(Screen.width / 2f + offset.x, Screen.height / 2f + offset.y, position.z);
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;

        /// <summary>
        /// Ignores pivot and pixelsPerUnit, unlike Unity, which keeps them in the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public int sortingOrder;
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// The one collider shape: a circle around its object, scaled with it.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal bool Overlaps(CircleCollider2D other)
        {
            // Flat: z plays no part.
            var d = transform.position - other.transform.position;
            return Math.Sqrt(d.x * d.x + d.y * d.y) < WorldRadius() + other.WorldRadius();
        }

        float WorldRadius()
        {
            var s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    public class Rigidbody2D : Component
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }
}

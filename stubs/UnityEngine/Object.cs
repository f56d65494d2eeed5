// Stand-in for the Unity engine: Object, GameObject and the component classes, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Object, there is no == override, so a destroyed object still compares unequal
    /// to null.
    /// </summary>
    public class Object
    {
        static int lastId;
        int id = ++lastId;

        public string name;

        public int GetInstanceID()
        {
            return id;
        }

        /// <summary>
        /// Every component of that type in the scene, in an array of that element type.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.objects.SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            var array = Array.CreateInstance(type, found.Length);
            Array.Copy(found, array, found.Length);
            return (Object[])array;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        /// <summary>
        /// Clones a GameObject with its children and components into the scene. References that
        /// lead inside the original point at the matching parts of the clone.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy((GameObject)original, map);
            foreach (var copy in map.Values)
            {
                for (var type = copy.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(copy) is Object inner && map.TryGetValue(inner, out var match))
                        {
                            field.SetValue(copy, match);
                        }
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = (GameObject)original.Clone(map);
            clone.components = original.components.Select(c => (Component)c.Clone(map)).ToList();
            foreach (var b in clone.components.OfType<MonoBehaviour>())
            {
                b.started = false;
            }
            var transform = (Transform)map[original.transform];
            transform.children = original.transform.children.Select(c => Copy(c.gameObject, map).transform).ToList();
            Host.objects.Add(clone);
            return clone;
        }

        Object Clone(Dictionary<Object, Object> map)
        {
            // MemberwiseClone copies every field, private and unserialized ones too, and leaves
            // arrays and lists shared with the original; Unity's Instantiate copies only
            // serialized fields and gives the clone its own arrays.
            var clone = (Object)MemberwiseClone();
            clone.id = ++lastId;
            map[this] = clone;
            return clone;
        }

        /// <summary>
        /// Removes a GameObject and its children at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be destroyed here, since the cast throws for a component,
            // which Unity would remove alone.
            Host.doomed.Add((GameObject)obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        /// <summary>
        /// A new object in the scene; a Transform type among the components replaces its plain Transform.
        /// </summary>
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            var transformType = componentTypes.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)AddComponent(transformType);
            foreach (var type in componentTypes.Where(t => t != transformType))
            {
                AddComponent(type);
            }
            Host.objects.Add(this);
        }

        Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentsInParent<T>().FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>()
        {
            var parent = transform.parent;
            return components.OfType<T>().Concat(parent == null ? new T[0] : parent.gameObject.GetComponentsInParent<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// The host sends it Start, FixedUpdate, Update, LateUpdate, OnDestroy and the trigger
    /// messages by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so nothing is added, unlike Unity, which adds the required
        /// component with the script.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}

// Stand-in for the Unity engine: the host part that builds the registered scenes and runs their
// frames. A frame: Start, FixedUpdate, the trigger pass, Update, LateUpdate, then the Destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame is exactly this long: Update sees a fixed deltaTime, unlike Unity, where it
        /// follows real frame time.
        /// </summary>
        public const float step = 1 / 60f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string sceneToLoad;
        static bool inFrame;

        public static void Register(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Keeps a host-made object and its children out of the scene, as a template (a prefab)
        /// that Instantiate copies.
        /// </summary>
        public static void MakeTemplate(GameObject template)
        {
            foreach (var t in template.GetComponentsInChildren<Transform>())
            {
                objects.Remove(t.gameObject);
            }
        }

        /// <summary>
        /// Destroys the scene's objects, then builds the scene registered under that name.
        /// </summary>
        public static void Load(string name)
        {
            doomed.AddRange(objects);
            DestroyDoomed();
            touching.Clear();
            scenes[name]();
        }

        internal static void LoadLevel(string name)
        {
            if (inFrame)
            {
                sceneToLoad = name;
            }
            else
            {
                Load(name);
            }
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                Time.deltaTime = step;
                Time.time += step;
                foreach (var b in Behaviours().Where(b => b.enabled && !b.started))
                {
                    b.started = true;
                    Send(b, "Start");
                }
                // FixedUpdate runs exactly once per frame, before Update, whereas Unity runs it
                // zero or more times per frame on its own fixed timestep.
                Run("FixedUpdate");
                Triggers();
                Run("Update");
                Run("LateUpdate");
                DestroyDoomed();
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                Load(name);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        static void Run(string message)
        {
            foreach (var b in Behaviours().Where(b => b.enabled && b.started))
            {
                Send(b, message);
            }
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        /// <summary>
        /// Colliders on different objects that overlap get Enter on the first frame, Stay after,
        /// and Exit when they part, on every behaviour of each side.
        /// </summary>
        static void Triggers()
        {
            // Any two enabled CircleCollider2Ds on different objects trigger each other here;
            // Unity sends trigger messages only when one is a trigger and a Rigidbody2D is
            // involved.
            var colliders = objects.SelectMany(o => o.components).OfType<CircleCollider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (pair.Item1.gameObject != pair.Item2.gameObject && pair.Item1.Overlaps(pair.Item2))
                    {
                        now.Add(pair);
                        Tell(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                    }
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)))
            {
                Tell(pair, "OnTriggerExit2D");
            }
            touching = now;
        }

        static void Tell((CircleCollider2D, CircleCollider2D) pair, string message)
        {
            foreach (var b in pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, message, pair.Item2);
            }
            foreach (var b in pair.Item2.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, message, pair.Item1);
            }
        }

        static void DestroyDoomed()
        {
            while (doomed.Count > 0)
            {
                var gameObject = doomed[0];
                doomed.RemoveAt(0);
                if (!objects.Contains(gameObject))
                {
                    continue;
                }
                foreach (var t in gameObject.GetComponentsInChildren<Transform>())
                {
                    objects.Remove(t.gameObject);
                    foreach (var b in t.gameObject.components.OfType<MonoBehaviour>())
                    {
                        Send(b, "OnDestroy");
                    }
                }
                gameObject.transform.SetParent(null);
            }
        }
    }
}

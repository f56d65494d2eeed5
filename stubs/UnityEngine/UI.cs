// Stand-in for the Unity engine: the UI pieces and events that the game's scripts use.
using System;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// The host wires the listeners that a scene would hold.
    /// </summary>
    public class UnityEvent
    {
        Action listeners = delegate { };

        public void AddListener(UnityAction call)
        {
            listeners += () => call();
        }

        public void Invoke()
        {
            listeners();
        }
    }
}

// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): parts attached to a
// GameObject; MonoBehaviours get Awake/Start/Update and coroutines from EngineLoop. Draws nothing.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        // Components Unity requires a RectTransform for (UI graphics, layouts, canvases).
        internal virtual bool WantsRectTransform
        {
            get { return false; }
        }

        internal override string GetName()
        {
            return (object)owner == null ? base.GetName() : owner.name;
        }

        internal override void SetName(string value)
        {
            if ((object)owner == null)
            {
                base.SetName(value);
            }
            else
            {
                owner.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too in this stub, unlike Unity's GetComponentInParent,
            // which by default skips components on inactive GameObjects unless includeInactive is
            // true.
            for (Transform t = transform; (object)t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls methodName on every MonoBehaviour of this GameObject that declares it (with one parameter
        // taking value, or none).
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in owner.components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if ((object)behaviour == null)
                {
                    continue;
                }
                MethodInfo method = EngineLoop.FindMessage(behaviour.GetType(), methodName, value);
                if (method != null)
                {
                    received = true;
                    object[] args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
                    EngineLoop.Guard(() => method.Invoke(behaviour, args));
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }
    }

    // A running coroutine; yielding it from another coroutine waits for it to finish.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack =
            new System.Collections.Generic.Stack<IEnumerator>();
        internal bool done;
        internal int lastStepFrame;
        internal float resumeTime;
        internal Coroutine waitFor;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

// Stand-in for the Unity engine's GameObject (UnityEngine): a named holder of components with a Transform,
// active or not. Plain objects, draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        private Transform ownTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            ownTransform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(ownTransform);
            EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                {
                    return false;
                }
                Transform parent = ownTransform.parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy)
            {
                if (wasActive)
                {
                    EngineLoop.Deactivate(this);
                }
                else
                {
                    EngineLoop.Activate(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T)))
            {
                if (typeof(T) == typeof(RectTransform) && !(ownTransform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return ownTransform as T;
            }
            var component = (T)Activator.CreateInstance(typeof(T), true);
            if (component.WantsRectTransform && !(ownTransform is RectTransform))
            {
                ReplaceTransform(new RectTransform());
            }
            Attach(component);
            var behaviour = component as MonoBehaviour;
            if ((object)behaviour != null && activeInHierarchy)
            {
                EngineLoop.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        // A RectTransform takes the plain Transform's place: same parent, sibling slot, children and values.
        private void ReplaceTransform(RectTransform rect)
        {
            Transform old = ownTransform;
            rect.owner = this;
            rect.CopyLocal(old);
            Transform parent = old.parent;
            if ((object)parent != null)
            {
                int index = parent.children.IndexOf(old);
                parent.children[index] = rect;
                rect.parentTransform = parent;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = rect;
                rect.children.Add(child);
            }
            old.children.Clear();
            old.parentTransform = null;
            old.destroyed = true;
            components[components.IndexOf(old)] = rect;
            ownTransform = rect;
        }
    }
}

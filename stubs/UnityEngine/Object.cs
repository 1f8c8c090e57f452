// Stand-in for the Unity engine's Object (UnityEngine): names, Destroy, Instantiate and Unity's "fake null"
// comparison (a destroyed object compares equal to null). Plain objects, draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                EngineLoop.DestroyGameObject(go);
                return;
            }
            Component component = obj as Component;
            if ((object)component != null)
            {
                EngineLoop.DestroyComponent(component);
                return;
            }
            // Any other object reads as null at once. Unity delays the actual destruction until
            // after the current Update loop.
            obj.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if ((object)go == null && (object)component == null)
            {
                // Objects that are neither a GameObject nor a Component get a shallow
                // MemberwiseClone: reference fields are shared and the name is kept without
                // "(Clone)". Unity makes a serialized copy and appends "(Clone)" to the name.
                return (T)original.MemberwiseClone();
            }
            var map = new Dictionary<object, object>(ReferenceComparer.Instance);
            Cloner.Clone((object)go != null ? go : component.gameObject, map);
            return (T)map[original];
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    // Keys by reference, whatever Equals says (used for clone maps and pools).
    internal sealed class ReferenceComparer : IEqualityComparer<object>
    {
        internal static readonly ReferenceComparer Instance = new ReferenceComparer();

        public new bool Equals(object a, object b)
        {
            return ReferenceEquals(a, b);
        }

        public int GetHashCode(object o)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }
    }

    // Deep copy of a GameObject tree for Object.Instantiate: components and their serialized fields,
    // with references into the copied tree remapped to the copies.
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (var pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            clone.transform.position = source.transform.position;
            clone.transform.eulerAngles = source.transform.eulerAngles;
            if (clone.activeInHierarchy)
            {
                EngineLoop.Activate(clone);
            }
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            var clone = new GameObject(source.name, source.transform.GetType());
            clone.active = source.active;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.CopyLocal(source.transform);
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map, pairs);
                childClone.transform.AttachTo(clone.transform);
            }
            return clone;
        }

        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            var behaviour = source as Behaviour;
            if ((object)behaviour != null)
            {
                ((Behaviour)target).isEnabled = behaviour.isEnabled;
            }
            Assembly engine = typeof(Object).Assembly;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component); t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (field.IsInitOnly || field.IsNotSerialized)
                    {
                        continue;
                    }
                    bool serialized = t.Assembly == engine || field.IsPublic
                        || field.IsDefined(typeof(SerializeField), true);
                    if (serialized)
                    {
                        field.SetValue(target, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            object mapped;
            if (value is Object && map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            var unityEvent = value as Events.UnityEvent;
            if (unityEvent != null)
            {
                return unityEvent.Copy();
            }
            var array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }
                return list;
            }
            // Any other value is returned as is, so an instance of a plain serializable class or
            // struct-held reference ends up shared between the original and the copy. Unity
            // serializes such fields and gives the copy its own instance.
            return value;
        }
    }
}

// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine): the object hierarchy with stored
// positions, angles and sizes. World position = parent's world position + local position; world angles add
// up the same way (no rotation or scale math). Draws nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Vector3 localAngles;
        private Vector3 localScl = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return (object)parentTransform == null ? localPos : parentTransform.position + localPos; }
            set { localPos = (object)parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localEulerAngles
        {
            get { return Normalize(localAngles); }
            set { localAngles = value; }
        }

        public Vector3 eulerAngles
        {
            get { return Normalize(RawWorldAngles()); }
            set { localAngles = (object)parentTransform == null ? value : value - parentTransform.RawWorldAngles(); }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); }
            set { localAngles = value.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { Vector3 e = eulerAngles; return Quaternion.Euler(e.x, e.y, e.z); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == parentTransform)
            {
                return;
            }
            for (Transform t = parent; (object)t != null; t = t.parentTransform)
            {
                if ((object)t == this)
                {
                    Debug.LogError("Cannot make " + name + " a child of itself.");
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPos = position;
            Vector3 worldAngles = RawWorldAngles();
            if ((object)parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
            if ((object)parent != null)
            {
                AttachTo(parent);
            }
            // Only position and angles are restored here, and localScale keeps its old value.
            // Unity also adjusts the local scale so that the world scale stays the same.
            if (worldPositionStays)
            {
                position = worldPos;
                eulerAngles = worldAngles;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                if (wasActive)
                {
                    EngineLoop.Deactivate(gameObject);
                }
                else
                {
                    EngineLoop.Activate(gameObject);
                }
            }
        }

        public int GetSiblingIndex()
        {
            if ((object)parentTransform != null)
            {
                return parentTransform.children.IndexOf(this);
            }
            int index = 0;
            foreach (GameObject root in EngineLoop.Roots)
            {
                if ((object)root == gameObject)
                {
                    return index;
                }
                index++;
            }
            return 0;
        }

        public void SetSiblingIndex(int index)
        {
            // On a root object this call does nothing. Unity reorders root objects within their
            // scene.
            if ((object)parentTransform == null)
            {
                return;
            }
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        // Children as they are now; changing the hierarchy while iterating is safe.
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal void AttachTo(Transform parent)
        {
            parentTransform = parent;
            parent.children.Add(this);
        }

        internal virtual void CopyLocal(Transform source)
        {
            localPos = source.localPos;
            localAngles = source.localAngles;
            localScl = source.localScl;
        }

        private Vector3 RawWorldAngles()
        {
            return (object)parentTransform == null ? localAngles : parentTransform.RawWorldAngles() + localAngles;
        }

        private static Vector3 Normalize(Vector3 angles)
        {
            return new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z));
        }

        private static float Wrap(float angle)
        {
            float wrapped = angle % 360f;
            return wrapped < 0f ? wrapped + 360f : wrapped;
        }
    }

    // anchoredPosition is the x/y of localPosition (anchors and pivot are only stored).
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal override void CopyLocal(Transform source)
        {
            base.CopyLocal(source);
            var rect = source as RectTransform;
            if ((object)rect != null)
            {
                sizeDelta = rect.sizeDelta;
                anchorMin = rect.anchorMin;
                anchorMax = rect.anchorMax;
                pivot = rect.pivot;
            }
        }
    }
}

// Stand-in for the Unity engine's display components and assets (UnityEngine): Camera, Canvas, CanvasGroup,
// Animator, AnimationCurve, Texture/Texture2D. They hold the values the scripts set; nothing is drawn or played.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Camera : Behaviour
    {
        // The first enabled Camera on an active object, or null.
        public static Camera main
        {
            get
            {
                foreach (GameObject root in EngineLoop.Roots)
                {
                    Camera found = Find(root.transform);
                    if ((object)found != null)
                    {
                        return found;
                    }
                }
                return null;
            }
        }

        // Nothing is projected: the screen point is the world point.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        private static Camera Find(Transform t)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return null;
            }
            Camera camera = t.gameObject.GetComponent<Camera>();
            if ((object)camera != null && camera.enabled)
            {
                return camera;
            }
            foreach (Transform child in t.children)
            {
                camera = Find(child);
                if ((object)camera != null)
                {
                    return camera;
                }
            }
            return null;
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public float planeDistance { get; set; } = 100f;

        internal override bool WantsRectTransform
        {
            get { return true; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    // Plays nothing.
    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value)
        {
        }
    }

    // The designed curves are missing: a blank curve is the straight line from (0, 0) to (1, 1), clamped.
    public class AnimationCurve
    {
        public float Evaluate(float time)
        {
            return Mathf.Clamp01(time);
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    // A blank picture of the given size; no pixels are held.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}

// Stand-in for Unity's UI components (UnityEngine.UI): Graphic/Image/RawImage/Text, Button/Toggle/Slider/InputField,
// ScrollRect, CanvasScaler, VerticalLayoutGroup. They hold the values the scripts set and read; nothing is drawn
// or laid out. A Button's click is onClick.Invoke(), called by the host.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        internal override bool WantsRectTransform
        {
            get { return true; }
        }
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    // A field the user types into; the host sets its text as the keyboard would.
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    // Scrolls nothing; it takes the drags cards hand on to it.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        internal override bool WantsRectTransform
        {
            get { return true; }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
        internal override bool WantsRectTransform
        {
            get { return true; }
        }
    }
}

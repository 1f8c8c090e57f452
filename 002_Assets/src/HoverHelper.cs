/*
 * Fades a CanvasGroup toward full or dimmed alpha depending on whether the pointer is over the
 * object. The pointer handlers set a flag that Update reads each frame, and Update fetches the
 * CanvasGroup from this object if none is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverHelper :MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public CanvasGroup canvasGroup;

    bool hover = false;
    public void OnPointerEnter(PointerEventData eventData)
    {
        this.hover = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.hover = false;
    }
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {

        if (canvasGroup == null)
        {
            canvasGroup = this.GetComponent<CanvasGroup>();
        }
        else
        {
            // Alpha is only driven while it is above 0.5; at 0.5 or below, the hover flag is
            // cleared and alpha is left alone.
            if (canvasGroup.alpha> 0.5f)
            {
                if (this.hover)
                {
                    // Lerping with t = 0.5 halves the remaining gap each frame, for example 0.6 →
                    // 0.8 → 0.9 → 0.95.
                    canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1, 0.5f);
                }
                else
                {
                    canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0.6f, 0.5f);
                }
            }
            else
            {
                this.hover = false;
            }
        }
	}
}

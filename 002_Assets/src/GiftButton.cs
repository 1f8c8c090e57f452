/*
 * Places a gift button in one of three vertical slots and shows the arrow for its offer state.
 * Position 1 uses y 33.5 and shows OfferArrow when current. Position -1 uses y -26.5 and shows
 * OfferedArrow. Any other value uses y 3.5 with no arrow. SetPosition jumps at once, while
 * AnimatePosition tweens over three quarters of GUIMovementDuration and resolves its promise when
 * done. The x coordinate is always kept.
 */
using garvoVo.BaseLogic.BaseModel;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour {

    [SerializeField]
    private GameObject OfferArrow;
    [SerializeField]
    private GameObject OfferedArrow;
    [SerializeField]
    private Button Button;

    public void SetPosition(int position, bool current, bool enablebuttons) {
        OfferArrow.SetActive(current && position == 1);
        OfferedArrow.SetActive(current && position == -1);
        Button.interactable = enablebuttons;
        var rect = GetComponent<RectTransform>();
        rect.anchoredPosition = GetPosition(position);
    }

    private Vector2 GetPosition(int position) {
        var rect = GetComponent<RectTransform>();
        switch (position) {
            case 1:
                return new Vector2(rect.anchoredPosition.x, 33.5f);
            case -1:
                return new Vector2(rect.anchoredPosition.x,  -26.5f);
        }
        return new Vector2(rect.anchoredPosition.x, 3.5f);
    }

    public Promise AnimatePosition(int position, bool current, bool enablebuttons) {
        var def = new Deferred();
        var rect = GetComponent<RectTransform>();
        var target = GetPosition(position);

        // The button is disabled during the move and gets the enablebuttons value again in
        // onComplete.
        Button.interactable = false;

        // Moving to the middle slot hides both arrows at the start. For other targets the old
        // arrows stay until completion.
        if (position == 0) {
            OfferArrow.SetActive(false);
            OfferedArrow.SetActive(false);
        }
		var time = zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.75f;
		Go.to(rect, time, new GoTweenConfig()
            .vector2Prop("anchoredPosition", target)
			.onComplete(a => {
                OfferArrow.SetActive(current && position == 1);
                OfferedArrow.SetActive(current && position == -1);
                Button.interactable = enablebuttons;
                def.Resolve();
            }));
        return def.Promise();
    }
}

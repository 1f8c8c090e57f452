/*
 * Shows and hides the tutorial text panel and passes taps on it to the main game screen to advance
 * the tutorial. Show first plays the exit transition, then swaps in the localized text, the step
 * counter and the blocker state and enters again. Hide and the exit confirmation both turn off the
 * highlight animations.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Assets.Scripts.GameScreen;

public class TutorialScreenManager : zfMonoBehaviourSingleton<TutorialScreenManager> {

    zfUGUITweener tweener;

    public GameObject Ute;
    public Text Content;
    public GameObject Blocker;
    public bool Shown;
    bool blockclick;

    bool block;

    public Animator OwnFieldsAnimator;
    public Animator OwnGoldAnimator;

    protected override void Awake() {
        tweener = GetComponent<zfUGUITweener>();
        base.Awake();
    }

    void Start() {
        Blocker.SetActive(false);
    }

    public void DisableAnims() {
        zfMonoBehaviourSingleton<CardSlotsManager>.Instance.StopPulse();
        OwnFieldsAnimator.enabled = false;
        OwnFieldsAnimator.gameObject.transform.localScale = Vector3.one;
        OwnGoldAnimator.enabled = false;
        OwnGoldAnimator.gameObject.transform.localScale = Vector3.one;
    }

    public void Show(int tutorialstep, int totalsteps, bool block, bool ute, string suffix = "") {
        // The stored flag is the inverse of the parameter: block true shows the blocker and still
        // lets Clicked advance, while block false leaves Clicked ignoring taps.
        this.block = !block;

        Ute.SetActive(ute);

        DisableAnims();

        // The step is zero-padded to three digits, e.g. step 7 gives the key tut007.
        string locastring = "tut" + tutorialstep.ToString("000");

        tweener.StartTransition("Exit", () => {
            Blocker.SetActive(block);
            Content.text = ScriptLocalization.Get(locastring);
            // The counter starts at one, e.g. step 0 of 12 reads 1/12.
            zfMonoBehaviourSingleton<TopPanelManager>.Instance.SetTutorialState((tutorialstep + 1) + "/" + totalsteps);
            Shown = true;
            tweener.StartTransition("Enter" + suffix);
        });
    }

    public void ExitClicked() {
        zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("EndTutorialText"), () => {
            DisableAnims();
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ToMainMenuClicked();
        }, () => { });
    }

    public void Hide() {
        Shown = false;
        Blocker.SetActive(false);
        tweener.StartTransition("Exit");
    }

    public void Clicked() {
        if (blockclick || block) return;
        // Further clicks are ignored until the short delay passes, so one quick double tap cannot
        // advance two steps.
        blockclick = true;
        Run.After(1, () => blockclick = false);
        zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();
    }
}

/*
 * Tutorial menu entry points. Init greys the tutorial image once the stored Tutorial pref is 1 and
 * focuses a button when a controller is connected. StartTutorial switches the music and shows the
 * tutorial once the loading-screen transition has played. StartTutorial1 opens the German rules
 * document or the other-language one.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using I2.Loc;

public class TutorialMenuManager : zfMonoBehaviourSingleton<TutorialMenuManager> {

    public Image TutorialImage;
    public Button FocusButton;

    public void Init() {
        if (PlayerPrefs.GetInt("Tutorial", 0) == 1) TutorialImage.color = new Color(.5f, .5f, .5f);
        // With any joystick connected, focus moves to the button so the menu can be navigated
        // without a pointer.
        if (Input.GetJoystickNames().Length > 0) UnityEngine.EventSystems.EventSystem.current.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(FocusButton.gameObject);
    }

    public void StartTutorial() {
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();

        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () => zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayStartTutorial());
    }

    public void StartTutorial1() {
        Action openRules = () => {
            if (LocalizationManager.CurrentLanguage == "German (Germany)")
                Application.OpenURL("https://downloads.example/content/download.php?group=rule&file=01658-DE-Rule-duel.pdf&title=01658-DE-Rule-duel.pdf");
            else
                Application.OpenURL("https://downloads.example/content/download.php?group=rule&file=01658-GB-Rule-duel.pdf&title=01658-GB-Rule-duel.pdf");
        };

        // When the parental lock is both used and on, opening the rules becomes the lock screen's
        // action instead of running right away.
        if (zfMonoBehaviourSingleton<ParameterHolder>.Instance.UseParentalLock && zfMonoBehaviourSingleton<ParameterHolder>.Instance.ParentalLockOn)
            zfMonoBehaviourSingleton<ParentalLockManager>.Instance.Init(openRules);
        else
            openRules();
    }
}

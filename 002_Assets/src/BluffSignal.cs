/*
 * Plays the bluff animation for the local or the remote side and returns a promise for it. The
 * revolver, stick and banner tweeners of the chosen side enter one after another. Then the coin
 * manager's bluff runs and the HUD refreshes. After a pause the revolver exits, and the stick and
 * banner exits start when it has finished.
 */
using Promises;
using UnityEngine;

public class BluffSignal : zfMonoBehaviourSingleton<BluffSignal> {
    [SerializeField]
    zfUGUITweener LocalRevolver;
    [SerializeField]
    zfUGUITweener LocalStick;
    [SerializeField]
    zfUGUITweener LocalBanner;
    [SerializeField]
    zfUGUITweener RemoteRevolver;
    [SerializeField]
    zfUGUITweener RemoteStick;
    [SerializeField]
    zfUGUITweener RemoteBanner;

    public Promise BluffEffect(bool isLocal) {
        Deferred def = new Deferred();

        var revolverTween = isLocal ? LocalRevolver : RemoteRevolver;
        var stickTween = isLocal ? LocalStick : RemoteStick;
        var bannerTween = isLocal ? LocalBanner : RemoteBanner;

        // The short delay starts the whole sequence, gift acceptance included, only after this
        // method has returned its promise.
        Run.After(0.01f, () => {
            zfMonoBehaviourSingleton<GiftPanelManager>.Instance.AcceptGift();
            revolverTween.StartTransition("Enter", () => {
                Run.After(1f, () => {
                    stickTween.StartTransition("Enter", () => {
                        bannerTween.StartTransition("Enter", () => {
                            zfMonoBehaviourSingleton<CoinManager>.Instance.Bluff(isLocal).Done(() => {
                                zfMonoBehaviourSingleton<Assets.Scripts.GameScreen.MainGameScreenManager>.Instance.UpdateHUDInfos();
                                // Keeps the signal on screen for four GUI movement durations
                                // before the exit starts.
                                Run.After(zfMonoBehaviourSingleton<ParameterHolder>.instance.GUIMovementDuration * 4f, () => {
                                    revolverTween.StartTransition("Exit", () => {
                                        stickTween.StartTransition("Exit");
                                        bannerTween.StartTransition("Exit");
                                        // The promise resolves once the revolver has exited, while
                                        // the stick and banner exits are only just starting.
                                        def.Resolve();
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });

        return def.Promise();
    }
}

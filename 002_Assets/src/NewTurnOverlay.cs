/*
 * Shows a banner announcing whose turn begins and pulses a glow on the active player's avatar.
 * SimpleNewTurn reads the current game from the game holder, works out which side the current
 * player belongs on and calls NewTurn. NewTurn runs the header, footer, side-panel and name tweens
 * and returns a promise. After three seconds the panel exits on its own and resolves that promise;
 * in hot-seat games it instead waits for a mouse click, which ClickToContinue turns into the same
 * exit sequence. HighlightPlayer chooses the avatar whose glow alpha Update ramps up and down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using garvoVo.Logic.BDD.Model;
using Promises;
using _GarvoVoLibs;
using Assets.Scripts.GameScreen;

/// <summary>
/// New turn overlay informs player about imminent beginning of his own turn
/// </summary>
public class NewTurnOverlay : zfMonoBehaviourSingleton<NewTurnOverlay>
{

    //Header Tween
    [SerializeField]
    private zfUGUITweener TopBar;

    //Footer Tween
    [SerializeField]
    private zfUGUITweener BottomBar;


    [SerializeField]
    private RawImage LeftAvatar;

    [SerializeField]
    private RawImage RightAvatar;

    [SerializeField]
    private CanvasGroup LeftBackground;

    [SerializeField]
    private zfUGUITweener LeftTitleTween;

    [SerializeField]
    private zfUGUITweener LeftNameTween;

    [SerializeField]
    private Text LeftName;

    [SerializeField]
    private CanvasGroup RightBackground;

    [SerializeField]
    private zfUGUITweener RightTitleTween;

    [SerializeField]
    private zfUGUITweener RightNameTween;

    [SerializeField]
    private Text RightName;

    /// <summary>
    /// Set together with waitingDef in the hot-seat branch of NewTurn. ClickToContinue reads both
    /// flags and resolves the stored deferred.
    /// </summary>
    private bool waitForClick = false;

    private Deferred waitingDef;

    private bool isLeft;

    /// <summary>
    /// +1 while the glow brightens and -1 while it dims. HighlightPlayer resets it to +1.
    /// </summary>
    private int direction = 1;

    private Guid currentPlayer;

    private RawImage currentAvatar;

    private float currentLight;

    [SerializeField]
    private Color glowColor;

    public Guid GetCurrentPlayer()
    {
        return currentPlayer;
    }

    void Update()
    {
        //Input to continue
        if (waitForClick && Input.GetMouseButtonDown(0))
        {
            ClickToContinue();
        }

        if (currentAvatar != null)
        {
            // At 1.4 per second, a full ramp from 0 to 1 takes about 0.71 s.
            currentLight += Time.deltaTime * direction*1.4f;
            // The direction flips only after the bound has been crossed, so currentLight can
            // overshoot 1 or dip below 0 by one frame's step.
            if ((currentLight > 1 && direction == 1) || (currentLight < 0 && direction == -1))
            {
                direction *= -1;
            }

            currentAvatar.color = new Color(glowColor.r, glowColor.g, glowColor.b, currentLight);
        }
    }

    public Promise SimpleNewTurn(bool force = false)
    {
        Db.Log("STAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAART");

        var currentGameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

        // localId defaults to the first local player. With two local players it becomes player
        // one. When the only local player is player two, the opponent becomes player one.
        var localId = currentGameData.LocalPlayers[0];
        var remoteId = currentGameData.Data.PlayerTwoID;
        if (currentGameData.LocalPlayers.Count > 1)
        {
            localId = currentGameData.Data.PlayerOneID;
        }
        else if (currentGameData.LocalPlayers[0] == currentGameData.Data.PlayerTwoID)
        {
            remoteId = currentGameData.Data.PlayerOneID;
        }

        HighlightPlayer(currentGameData.Data.CurrentPlayer);

        // Hot seat needs both the same-device game type and more than one local player.
        var hotSeat = currentGameData.Data.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.TWOPLAYERSAMEDEVICE && currentGameData.LocalPlayers.Count > 1;
        // The panel goes on the left whenever the current player is not localId. Passing update =
        // false means the hand and HUD are not refreshed here.
        return Instance.NewTurn(localId != currentGameData.Data.CurrentPlayer, currentGameData.Data.Players[currentGameData.Data.CurrentPlayer], hotSeat, false);
    }

    /// <summary>
    /// Is to be called whenever a new turn starts
    /// </summary>
    /// <param name="leftPlayer">True if the overlay should appear on left side</param>
    /// <param name="player">The respective player</param>
    public Promise NewTurn(bool leftPlayer, Player player, bool isHotSeat, bool update)
    {
        var def = new Deferred();

        isLeft = leftPlayer;

        //Start headers
        TopBar.StartTransition("Enter");
        // Music is ducked to 0.3 while the banner enters and is restored to full volume one second
        // after the footer has entered.
        MonoBehaviourSingleton<SoundManager>.Instance.FadeMusicToVolume(0.3f);
        currentPlayer = player.Id;
        Db.Log("Current Player: " + currentPlayer);

        //Start Footer
        BottomBar.StartTransition("Enter",()=>{

            var background = leftPlayer ? LeftBackground : RightBackground;
            var title = leftPlayer ? LeftTitleTween : RightTitleTween;
            var name = leftPlayer ? LeftNameTween : RightNameTween;
            MonoBehaviourSingleton<SoundManager>.Instance.Play("NewTurn");
            Run.After(1, () =>
            {
                MonoBehaviourSingleton<SoundManager>.Instance.FadeMusicToVolume(1f);
            });
            // The name is cut at the first '(' and the trailing space is kept: "Alpha (2)" becomes
            // "Alpha ".
            var shortName = player.Name;
            if (shortName.Contains("("))
            {
                shortName = shortName.Split('(')[0];
            }
            if (leftPlayer)
            {
                LeftName.text = shortName;
            }
            else
            {
                RightName.text = shortName;
            }

            Go.to(background, 0.5f, new GoTweenConfig().floatProp("alpha", 1));
            title.StartTransition("Enter");
            name.StartTransition("Enter");

            // Transition timeout
            Run.After(3f, () =>
            {
                // In hot seat, when update is true, the hand and HUD are reloaded for the incoming
                // player. The promise then stays pending until ClickToContinue resolves it.
                if (isHotSeat)
                {
                    if (update)
                    {
                        zfMonoBehaviourSingleton<CardSlotsManager>.Instance.ClearCards();
                        zfMonoBehaviourSingleton<CardSlotsManager>.Instance.SetData(player);

                        zfMonoBehaviourSingleton<Assets.Scripts.GameScreen.MainGameScreenManager>.Instance.UpdateHUDInfos();
                    }

                    // Click to continue instead
                    waitingDef = def;
                    waitForClick = true;
                }
                else
                {
                    // Exit chain: the panel fades out, the title and name exit, then the header
                    // and footer exit, and the promise resolves only when the footer has finished.
                    waitForClick = false;
                    Go.to(background, 0.5f, new GoTweenConfig().floatProp("alpha", 0));
                    title.StartTransition("Exit");
                    name.StartTransition("Exit", () =>
                    {
                        TopBar.StartTransition("Exit");
                        BottomBar.StartTransition("Exit", () =>
                        {
                            def.Resolve();
                        });
                    });

                }

            });

        });
        return def.Promise();
    }


    /// <summary>
    /// Does nothing unless a hot-seat turn is waiting. Clearing the flag first means a second call
    /// cannot resolve waitingDef twice.
    /// </summary>
    public void ClickToContinue()
    {
        if (waitForClick)
        {
            waitForClick = false;
            // Uses the side stored in isLeft by NewTurn, because the locals from NewTurn's
            // callbacks are not reachable here.
            var background = isLeft ? LeftBackground : RightBackground;
            var title = isLeft ? LeftTitleTween : RightTitleTween;
            var name = isLeft ? LeftNameTween : RightNameTween;


            Go.to(background, 0.5f, new GoTweenConfig().floatProp("alpha", 0));
            title.StartTransition("Exit");
            name.StartTransition("Exit", () =>
            {
                TopBar.StartTransition("Exit");
                BottomBar.StartTransition("Exit", () =>
                {
                    waitingDef.Resolve();
                });
            });
        }
        
    }

    /// <summary>
    /// Clears the previous avatar's glow and paints the opposite avatar black. The new avatar's
    /// glow ramp restarts from 0 and brightens.
    /// </summary>
    public void HighlightPlayer(Guid player)
    {
        var left = MainGameScreenManager.Instance.IsLeftPlayer(player);
        if (currentAvatar != null)
        {
            currentAvatar.color = new Color(glowColor.r, glowColor.g, glowColor.b, 0f);
        }
        if (left)
        {
            RightAvatar.color = Color.black;
            currentAvatar = LeftAvatar;
        }
        else
        {
            LeftAvatar.color = Color.black;
            currentAvatar = RightAvatar;
        }

        currentLight = 0;
        direction = 1;
    }
}

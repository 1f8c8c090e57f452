/*
 * Shows the end-of-game panel for two players and handles leaving it. Start caches the tweener and
 * rect, hides the panel with the "Exit" transition and wires the buttons. GameOver reads the
 * current game from the holder singleton and assigns left and right players. It judges the win by
 * score, plays a sound and fills both info panels. It then plays "Enter", runs the losing side's
 * Lost animation, and resolves its promise only after that. QuitClicked archives held games,
 * returns to the menu, deletes the saved file, optionally removes the replay, and hides the panel.
 */
using _GarvoVoLibs;
using garvoVo.BaseLogic.BaseModel.Blank;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BDD.Model;
using Promises;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverScreen : zfMonoBehaviourSingleton<GameOverScreen> {
	public EndGamePlayerInfo LeftPlayerInfo;
	public EndGamePlayerInfo RightPlayerInfo;
    public Toggle ReplayToggle;
    public Button RateButton;
    public Button QuitButton;
    private zfUGUITweener Tween;
    private RectTransform Rect;

    void Start() {
        Tween = GetComponent<zfUGUITweener>();
        Rect = GetComponent<RectTransform>();

        Tween.StartTransition("Exit");

        RateButton.onClick.AddListener(RateUsClicked);
        QuitButton.onClick.AddListener(QuitClicked);
    }

    public Promise GameOver(Guid WinnerId) {
        var def = new Deferred();
        // ShowRate defaults to 1. RateUsClicked writes 3, which keeps the button hidden from then
        // on.
        RateButton.gameObject.SetActive(PlayerPrefs.GetInt("ShowRate", 1) != 3);
        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

        // Replay and archive handling apply to the two BDD game types and to the games the server holds.
        ReplayToggle.gameObject.SetActive(gameData.Data.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.BDD || gameData.Data.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.BDD_BLANK_MENU || !gameData.IsLocal);

        // LocalPlayers must hold at least one id, or indexing [0] throws.
        var LeftPlayer = gameData.Data.Players[gameData.LocalPlayers[0]];
        var rightPlayer = gameData.Data.Players[gameData.Data.PlayerTwoID];


        // With several local players the sides are fixed as PlayerOne left and PlayerTwo right.
        // With a single local player the left is that player and the right is the opponent: if the
        // local player is PlayerTwo, the right side becomes PlayerOne.
        if (gameData.LocalPlayers.Count > 1) {
            LeftPlayer = gameData.Data.Players[gameData.Data.PlayerOneID];
        } else if (gameData.LocalPlayers[0] == gameData.Data.PlayerTwoID) {
            rightPlayer = gameData.Data.Players[gameData.Data.PlayerOneID];
        }

        Db.Log("Left: " + LeftPlayer.Id + " Right: " + rightPlayer.Id + " Winner: " + WinnerId);

        // The result comes from scores; WinnerId is only logged. A tie gives youWin false, so the
        // "Lost" sound plays and the left panel runs Lost.
        bool youWin = LeftPlayer.ScorePlayer() > rightPlayer.ScorePlayer();

        if (youWin) {
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Won");
        } else {
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Lost");
        }

        LeftPlayerInfo.Setup(LeftPlayer);
        RightPlayerInfo.Setup(rightPlayer);

        // The promise waits for both the Enter transition and the Lost animation before resolving.
        Tween.StartTransition("Enter", () => {
            if (youWin) {
                Db.Log("YOU WIN!!!");
                RightPlayerInfo.Lost().Done(() => {
                    def.Resolve();
                });
            } else {
                Db.Log("YOU LOSE!!!");
                LeftPlayerInfo.Lost().Done(() => {
                    def.Resolve();
                });
            }
        });

        return def.Promise();
    }

    public void RateUsClicked() {        
        UniRate.Instance.RateIfNetworkAvailable();
        PlayerPrefs.SetInt("ShowRate", 3);
        RateButton.gameObject.SetActive(false);
    }

    public void QuitClicked() {
        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
        // This is the same condition that shows ReplayToggle in GameOver.
        if (gameData.Data.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.BDD ||
            gameData.Data.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.BDD_BLANK_MENU || !gameData.IsLocal) {
            MessageManager.GameHub.ArchiveGame(new GuidSignal(gameData.Data.Id));
            zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.Remove(gameData.Data.Id);
        }


        zfMonoBehaviourSingleton<Assets.Scripts.GameScreen.MainGameScreenManager>.Instance.ToMainMenuClicked();
        // The ended game's saved state, which leaving has just written for a game still held, is
        // dropped, so that the next start does not offer it again.
        UnifiedIO.File.Delete("/games/" + gameData.Data.Id + ".gam");
        // A visible toggle that is switched off removes the replay. Leaving it on keeps the
        // replay.
        if (ReplayToggle.gameObject.activeSelf && !ReplayToggle.isOn) {
            Assets._GarvoVoLibs.Net.Net.Social.RemoveReplayFromAccount(new RemoveReplayFromAccountSignal("bdd", gameData.Data.Id));
        }
        Tween.StartTransition("Exit");
    }
}

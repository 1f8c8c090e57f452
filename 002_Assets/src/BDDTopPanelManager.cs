/*
 * Drives the top bar of the bean game screen. The back button asks for confirmation before leaving
 * a game or quitting the app, and the data update shows a countdown to the current turn's
 * deadline. When the deadline has passed on the opponent's turn, the update turns on the victory
 * state. DoVictory then shows the end-game message, asks the game hub to end the game, and
 * switches to GameEnded once the hub replies.
 */
using garvoVo.Logic.BDD.Model;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using System;
using Assets.Scripts.GameScreen;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class BDDTopPanelManager : TopPanelManager {
    /// <summary>
    /// Both confirmations use a no-op for the No answer. In a game, Yes asks the message manager to
    /// go back to the menu; in the menu, Yes quits the application. Back presses in any other state
    /// are ignored.
    /// </summary>
    protected override void BackPressed() {
        switch (State) {
            case GameState.InGame:
            case GameState.GameEnded:
            case GameState.Calculation:
            case GameState.Skip: {
                zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(
                    ScriptLocalization.Get("Really Menu"),
                    () => {
                        MessageManager.Instance.RequestBackToMenu(false);
                    },
                    () => {},
                    false, false, false, false);
                break;
            }
            case GameState.InMenu: {
                zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(
                    ScriptLocalization.Get("Really quit"),
                    Application.Quit,
                    () => {},
                    false, false, false, false);
                break;
            }
        }
    }

    protected override void UpdateData() {
        if (State == GameState.InGame) {
            // An InGame state with no current game guid means no game is open, so the panel falls
            // back to the menu state and skips the timer.
            if (GameHolder._.CurrentGameGuid == Guid.Empty) {
                ChangeState(GameState.InMenu);
                return;
            }

            // Only the two bean dozer types show a countdown. While the main screen is reloading,
            // control falls through to the clearing branch below.
            if (GameHolder.Instance.Games.ContainsKey(GameHolder._.CurrentGameGuid) && (GameHolder.Instance.Games[GameHolder._.CurrentGameGuid].Data.MetaGameInfos.GameType == GameType.BeanDozer || GameHolder.Instance.Games[GameHolder._.CurrentGameGuid].Data.MetaGameInfos.GameType == GameType.QuantumBeanDozer)) {
                if (!MainGameScreenManager.Instance.Reloading) {
                    // The deadline is converted to UTC before the ServerTimeHolder time is
                    // subtracted, so a negative result means the turn is overdue.
                    TimeSpan timeLeft = GameHolderBase<Game, Player, Statistics>.Instance.Games[GameHolder._.CurrentGameGuid].Data.MetaGameInfos.NextTurnDueTime.ToUniversalTime() - ServerTimeHolder.Instance.Time;

                    // Cyan marks player one's turn, and yellow marks any other player's turn.
                    if (GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer == GameHolder.Instance.GetCurrentGameData().Data.PlayerOneID) {
                        timer.color = Color.cyan;
                    } else {
                        timer.color = Color.yellow;
                    }

                    if (timeLeft.TotalMilliseconds < 0.0) {
                        timer.text = ScriptLocalization.Get("Out of Time");

                        GameData<Game, Player, Statistics> gameData;
                        gameData = GameHolderBase<Game, Player, Statistics>.Instance.Games[GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid];

                        // Victory is offered only when the overdue turn belongs to a non-local
                        // player, the screen is not reloading and the game has not already ended.
                        if (!gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer) && !MainGameScreenManager.Instance.Reloading && !gameData.Data.MetaGameInfos.GameEnded) {
                            SetVictoryState(true);
                        }
                    } else {
                        // DateTime.MaxValue acts as the no-deadline value, so the timer is blanked
                        // and victory is switched off.
                        if (GameHolder.Instance.Games[GameHolder._.CurrentGameGuid].Data.MetaGameInfos.NextTurnDueTime == DateTime.MaxValue) {
                            SetVictoryState(false);
                            timer.text = string.Empty;
                            return;
                        }

                        // Hours come from TotalHours, so durations past a day keep counting up: 26
                        // h 5 min 3 s gives 26:05:03.
                        timer.text = ((int)timeLeft.TotalHours).ToString("00") + ":" + timeLeft.Minutes.ToString("00") + ":" + timeLeft.Seconds.ToString("00");
                        SetVictoryState(false);
                    }
                    return;
                }
            }

            // Reached for other game types or while reloading. The matchmaking type keeps whatever
            // the timer already shows.
            if (GameHolder.Instance.Games.ContainsKey(GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)) {
                if (GameHolder.Instance.Games[GameHolder._.CurrentGameGuid].Data.MetaGameInfos.GameType != GameType.BeanDozerMatchmaking) {
                    timer.text = string.Empty;
                    SetVictoryState(false);
                }
            }
        }
    }

    public override void MatchMakerClicked() {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        MatchmakingSelectManager._.Init(false);
    }

    protected override void DoVictory() {
        // Nothing happens when there is no current game.
        var gameData = GameHolder._.GetCurrentGameData();

        if (gameData == null) {
            return;
        }

        // The index passed on is 1 when the overdue turn is player one's and 0 otherwise.
        var winningPlayer = 0;
        if (gameData.Data.CurrentPlayer == gameData.Data.PlayerOneID) {
            winningPlayer = 1;
        }

        // The end message is shown locally at once, before the hub call. The state only changes to
        // GameEnded when that call's promise completes.
        MessageManager._.DisplayEndGameBecauseOfDueTime(winningPlayer, gameData.Data.Id, false);

        MessageManager.GameHub.EndGameBecauseOfDueTime(new GuidSignal(GameHolder._.CurrentGameGuid)).Done(signal => {
            ChangeState(GameState.GameEnded);
        });
    }
}

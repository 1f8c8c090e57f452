/*
 * Plays online games from the program's start, feeding typed lines to UserInput against the
 * GameServer singleton. Play begins a fresh run with the server emptied and a one-day turn time.
 * Then feeds further lines and fails on any error or off-screen target. Both store the latest
 * screen in the static field that Front reads. FirstTurn builds on them to reach a game whose
 * first turn has been sent. Current and Server return the client's and the server's copies of the
 * game; Server assumes the server holds exactly one game.
 */
using System;
using System.Linq;
using System.Threading;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BDD.Messages.Messages;
using garvoVo.Logic.BDD.Model;
using garvoVoServer;
using Host;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace BDD.Tests.Host
{
    /// <summary>
    /// Online games through the game server stand-in, played from the start as the program plays them.
    /// </summary>
    [Collection("Client")]
    public class OnlineTests
    {
        /// <summary>
        /// Click lines name a scene path; drag lines name a source path and then a target path.
        /// </summary>
        const string FindGame = "click Canvas/Matchmaking/BeanDozer";
        const string EndTurn = "click Canvas/Game/EndTurn";
        const string ToMenu = "click Canvas/Game/GameMenu/ToMenu";
        const string Hand = "Canvas/Game/Hand/ActiveSlot/";

        /// <summary>
        /// Play, Then and Front all share this field; the Client collection runs these tests one at
        /// a time.
        /// </summary>
        static string screen;

        // A new run of the program, the server holding no games, fed the lines; the last screen.
        static string Play(params string[] lines)
        {
            EngineLoop.Reset();
            GameServer.Instance.Games.Clear();
            GameServer.Instance.Replays.Clear();
            // 24 × 60 × 60 = 86400 seconds, so a new game's timer starts near 23:59:59, and the
            // first test expects it to read "23:59:5" followed by one more digit.
            GameServer.Instance.TurnTimeSeconds = 24 * 60 * 60;
            Scene.Build();
            screen = UserInput.Start();
            return Then(lines);
        }

        static string Then(params string[] lines)
        {
            foreach (string line in lines)
            {
                screen = UserInput.Handle(line);
                // Every line must succeed; tests that expect a refusal call UserInput.Handle
                // directly instead.
                Assert.DoesNotContain("error:", screen);
                Assert.DoesNotContain("not on screen", screen);
            }
            return screen;
        }

        // An online game found with the server's turn time, and its first turn played: two cards planted
        // (the second onto the first when they are alike), a BlueBean offered.
        static void FirstTurn(int turnSeconds)
        {
            Play();
            // Set after Play, because Play resets the turn time to one day.
            GameServer.Instance.TurnTimeSeconds = turnSeconds;
            Then("click Canvas/TopPanel/MatchMaker", FindGame);
            // The front card's type is read before the drag, because after planting the next card
            // becomes Hand[0].
            BeanType first = Current.Data.Players[Current.Data.PlayerOneID].Hand[0];
            Then("drag " + Front() + " Canvas/Game/Fields/Left/Field0");
            BeanType second = Current.Data.Players[Current.Data.PlayerOneID].Hand[0];
            // If both cards are GardenBean, both go to Field0; otherwise the second goes to
            // Field1. EndTurn ends planting, BlueBean is offered, and the second EndTurn sends the
            // offer.
            Then("drag " + Front() + " Canvas/Game/Fields/Left/Field" + (first == second ? 0 : 1), EndTurn,
                "click Canvas/Game/GiftPanel/Center/BlueBean", EndTurn);
        }

        // The hand's front card: the last under the active slot.
        static string Front()
        {
            // The last screen line that starts with the active-slot prefix, trimmed, is the path
            // used as the drag source.
            return screen.Split('\n').Last(line => line.StartsWith(Hand)).Trim();
        }

        static GameData<Game, Player, Statistics> Current
        {
            get { return GameHolder.Instance.GetCurrentGameData(); }
        }

        static Game Server
        {
            // Single throws unless the server holds exactly one game.
            get { return GameServer.Instance.Games.Values.Single(); }
        }

        [Fact]
        public void TheMatchmakingPanelStartsAnOnlineGameAgainstAnotherAccount()
        {
            Play("click Canvas/TopPanel/MatchMaker", FindGame);
            Assert.False(Current.IsLocal);
            Assert.Equal(GameType.BeanDozer, Current.Data.MetaGameInfos.GameType);
            Assert.Equal(Server.Id, Current.Data.Id);
            Assert.Equal("Opponent", Current.Data.Players[Current.Data.PlayerTwoID].Name);
            Assert.Contains("Canvas/TopPanel/Timer \"23:59:5", screen);
            Assert.Contains("Canvas/Game/Right/Cards \"5\"", screen);
            Assert.Contains(Hand, screen);
            Assert.DoesNotContain("Canvas/Matchmaking", screen);
        }

        [Fact]
        public void TheTurnIsSentToTheServerAtItsEnd()
        {
            FirstTurn(60);
            // The server received the turn in order: two plants, the end of planting, the BlueBean
            // offer, and the end of the turn. The move then passed to player two.
            Assert.Equal(new[] { typeof(RequestPlaceHandPlantMessage), typeof(RequestPlaceHandPlantMessage), typeof(RequestEndTurnMessage),
                typeof(RequestCompleteIntegerMessage), typeof(RequestEndTurnMessage) },
                Server.NetworkGameInfos.GameMessages.Select(m => m.GetType()));
            Assert.Equal(Server.PlayerTwoID, Server.CurrentPlayer);
            Assert.Equal(Server.Players[Server.PlayerOneID].Fields, Current.Data.Players[Server.PlayerOneID].Fields);
            // Nothing is left queued for the server once the turn has been sent.
            Assert.Empty(MessageManager.Instance.QueuedServerMessages);
        }

        [Fact]
        public void AGameRebuiltFromTheServersRecordEqualsTheServersCopy()
        {
            FirstTurn(60);
            // Notifying about the game's id while the menu is open rebuilds the game from the
            // server's record.
            Then("click Canvas/Game/MenuButton", ToMenu, "notify " + Server.Id);
            Assert.NotSame(Server, Current.Data);
            // The two copies are separate objects, yet they serialize to the same JSON.
            Assert.Equal(JsonConvert.SerializeObject(Server), JsonConvert.SerializeObject(Current.Data));
        }

        [Fact]
        public void OnceTheOtherPlayersTimeRanOutTheWinIsClaimedAndTheReplayKept()
        {
            // A three-second turn time: once the first turn is sent, player two's clock starts
            // running.
            FirstTurn(3);
            Assert.DoesNotContain("Canvas/TopPanel/Victory", screen);
            // 3100 ms passes the three seconds. The empty line lets the program run until the
            // Victory button appears.
            Thread.Sleep(3100);
            Then("", "click Canvas/TopPanel/Victory");
            // The right side, the opponent, is marked as lost.
            Assert.Contains("Canvas/Game/GameOver/Right/Lost", screen);
            Assert.True(Server.MetaGameInfos.GameEnded);
            Assert.Equal(Server.PlayerOneID, Server.MetaGameInfos.WinnerId);
            Then("click Canvas/Game/GameOver/KeepReplay", "click Canvas/Game/GameOver/Quit");
            Assert.Contains("Canvas/Menu/MainPanel/LocalGame [button]", screen);
            Assert.Contains(Server.Id, GameServer.Instance.Archived);
            // The kept replay holds exactly the messages the server recorded for the game.
            Assert.Equal(Server.NetworkGameInfos.GameMessages, GameServer.Instance.Replays[Server.Id].Messages);
        }

        [Fact]
        public void AKeptReplayIsWatchedFromTheMenu()
        {
            FirstTurn(3);
            Thread.Sleep(3100);
            Then("", "click Canvas/TopPanel/Victory", "click Canvas/Game/GameOver/KeepReplay",
                "click Canvas/Game/GameOver/Quit", "click Canvas/Menu/MainPanel/Running");
            Assert.Contains("Canvas/Menu/RunningPanel/Replays/Replay \"" + Server.Id + "\"", screen);
            Then("click Canvas/Menu/RunningPanel/Replays/Replay");
            Assert.Contains("Canvas/Game/ReplayControls/Pause [button]", screen);
            // The replay reaches the state after the first turn: the same fields and the BlueBean
            // offer.
            Assert.Equal(Server.Players[Server.PlayerOneID].Fields, Current.Data.Players[Server.PlayerOneID].Fields);
            Assert.Equal(BeanType.BlueBean, Current.Data.CurrentGiftCard);

            // Once left, the replay is listed as a replay only, not as a game to play on.
            Then("click Canvas/Game/MenuButton", ToMenu, "click Canvas/Menu/MainPanel/Running");
            Assert.Contains("Canvas/Menu/RunningPanel/Replays/Replay", screen);
            Assert.DoesNotContain("Canvas/Menu/RunningPanel/Games/Game", screen);
        }

        [Fact]
        public void ANotificationOpensTheOnlineGameOrTheRunningGames()
        {
            // A notification without a game id opens the running games list and shows no timer.
            Play("click Canvas/TopPanel/MatchMaker", FindGame, "click Canvas/Game/MenuButton", ToMenu, "notify");
            Assert.Contains("Canvas/Menu/RunningPanel/Online/Game \"" + Server.Id + " running\"", screen);
            Assert.DoesNotContain("Canvas/TopPanel/Timer", screen);
            // After switching to a local game, a notification carrying the id brings the online
            // game back on screen.
            Then("click Canvas/Menu/RunningPanel/Play", "click Canvas/Menu/MainPanel/LocalGame", "notify " + Server.Id);
            Assert.Equal(Server.Id, Current.Data.Id);
            Assert.Contains("Canvas/TopPanel/Timer", screen);
        }

        [Fact]
        public void ANotificationAboutAGameTheServerDoesNotHoldIsRefused()
        {
            Play("click Canvas/Menu/MainPanel/LocalGame");
            Guid local = Current.Data.Id;
            screen = UserInput.Handle("notify " + Guid.NewGuid());
            // The refusal is reported as an error and the local game stays current, with its hand
            // still shown.
            Assert.Contains("error: RequestChangeGameCommand failed: System.Exception: The server holds no game", screen);
            Assert.Equal(local, Current.Data.Id);
            Assert.Contains(Hand, screen);
        }

        [Fact]
        public void AnOnlineGameIsOpenedFromTheRunningGamesList()
        {
            Play("click Canvas/TopPanel/MatchMaker", FindGame, "click Canvas/Game/MenuButton", ToMenu,
                "click Canvas/Menu/MainPanel/Running", "click Canvas/Menu/RunningPanel/Online/Game");
            Assert.Equal(Server.Id, Current.Data.Id);
            Assert.False(Current.IsLocal);
            Assert.Contains(Hand, screen);
            Assert.DoesNotContain("Canvas/Menu/RunningPanel", screen);
        }

        [Fact]
        public void TheNextGameButtonOpensTheOnlineGameThatWaits()
        {
            Play("click Canvas/TopPanel/MatchMaker", FindGame, "click Canvas/Game/MenuButton", ToMenu,
                "click Canvas/Menu/MainPanel/LocalGame");
            // The online game waits for this device's player, so the next-game button shows a
            // count of one.
            Assert.Contains("Canvas/Game/NextGame/Button/Count \"1\"", screen);
            Then("click Canvas/Game/NextGame/Button");
            Assert.Equal(Server.Id, Current.Data.Id);
            Assert.Contains("Canvas/TopPanel/Timer", screen);
        }
    }
}

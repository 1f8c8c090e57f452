/*
 * Sends server moves through LPManager.Dispatch to a game set up on this device, with GameHolder's
 * CurrentGameGuid deciding where each move goes. For a game in the background, the move is applied
 * to its data at once and the menu or the next-game button is refreshed. For the game on screen,
 * the move becomes a command that waits in the manager's queue. The constructor builds the scene
 * objects the listeners touch, runs one frame so they start, then creates and starts a two-player
 * game and stores it with One as the local player. The second argument of Dispatch is true for the
 * priority moves.
 */
using System;
using System.Collections.Generic;
using _GarvoVoLibs;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Messages.Messages;
using garvoVo.Logic.BDD.Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BDD.Tests.Client
{
    /// <summary>
    /// A move the server sends arrives through LPManager and reaches the listeners the
    /// MessageManager registered when it started.
    /// </summary>
    [Collection("Client")]
    public class ServerMoveTests
    {
        /// <summary>
        /// Fixed ids, so player One and player Two are the same in every test.
        /// </summary>
        static readonly Guid One = new Guid("00000000-0000-0000-0000-000000000001");
        static readonly Guid Two = new Guid("00000000-0000-0000-0000-000000000002");

        readonly List<string> log = new List<string>();
        readonly ProbeMessageManager manager;
        readonly MenuManager menu;
        readonly GoToNextGameManager nextGame;
        readonly Game game;

        public ServerMoveTests()
        {
            EngineLoop.Reset();
            new GameObject("GameHolder").AddComponent<GameHolder>();
            new GameObject("LPManager").AddComponent<LPManager>();
            new GameObject("SRManager").AddComponent<SRManager>();
            new GameObject("OnlinePlay").AddComponent<OnlinePlayManagerBase<Game, Player, Statistics>>();
            menu = new GameObject("Menu").AddComponent<MenuManager>();
            menu.RunningGamesList = new GameObject("RunningGames").AddComponent<Text>();
            menu.EntryPrefab = new GameObject("Entry");
            menu.EntryPrefab.AddComponent<Text>();
            menu.EntryPrefab.AddComponent<Button>();
            menu.MainPanel = new GameObject("MainPanel");
            menu.RunningPanel = new GameObject("RunningPanel");
            nextGame = new GameObject("NextGame").AddComponent<GoToNextGameManager>();
            nextGame.Button = new GameObject("NextGameButton");
            nextGame.Count = new GameObject("NextGameCount").AddComponent<Text>();
            manager = ProbeMessageManager.Create();
            // One frame runs the new components' start, which is where the MessageManager
            // registers its listeners.
            EngineLoop.Frame(0.02f);

            // An online game of this device's player One against Two; One is to plant.
            game = GameLogicController.CreateNewGame(GameType.BDD, Guid.NewGuid(), 60, new List<PlayerIdNamePic>
            {
                new PlayerIdNamePic { Id = One, Name = "one" },
                new PlayerIdNamePic { Id = Two, Name = "two" }
            }, 7);
            // The game is started with a dummy message manager, so setting it up adds nothing to
            // the probe's Shown list.
            new GameLogicController().StartGame(game, new BDDDummyMessageManager());
            // Naming One in LocalPlayers makes One this device's player; the next-game count test
            // depends on it.
            GameHolder.Instance.Games[game.Id] = new GameData<Game, Player, Statistics> { Data = game, LocalPlayers = { One } };
            // An error logged while building the scene or starting the game fails the constructor,
            // and with it every test.
            Assert.Empty(EngineLoop.Errors);
        }

        RequestPlaceHandPlantMessage PlantMove()
        {
            // Plants the front card of One's hand (index 0) into field 0; every test sends this
            // same move.
            return new RequestPlaceHandPlantMessage(One, 0) { GameId = game.Id };
        }

        [Fact]
        public void AMoveForAGameInTheBackgroundIsAppliedToItsData()
        {
            var planted = game.Players[One].Hand[0];
            // With Guid.Empty as the current game nothing is on screen, so the move counts as a
            // background move.
            GameHolder.Instance.CurrentGameGuid = Guid.Empty;

            LPManager._.Dispatch(PlantMove(), false);

            Assert.Equal(new[] { planted }, game.Players[One].Fields[0]);
            Assert.Equal(1, game.CardsPlanted);
            Assert.Empty(manager.Shown);
            // The move was applied directly instead of being queued: nothing was shown and the
            // manager is not Busy.
            Assert.False(manager.Busy);
            // The menu is open, so the game's entry in the running games is shown anew.
            Assert.Contains("one vs two, running", menu.RunningGamesList.transform.GetChild(0).GetComponent<Text>().text);
        }

        [Fact]
        public void AMoveForABackgroundGameWhileAnotherIsOnScreenUpdatesTheNextGameButton()
        {
            // A new Guid matches no stored game, so some other game counts as being on screen.
            GameHolder.Instance.CurrentGameGuid = Guid.NewGuid();

            LPManager._.Dispatch(PlantMove(), true);

            Assert.Equal(1, game.CardsPlanted);
            Assert.Empty(manager.Shown);
            // One is still to move in that game, so it waits for this device.
            Assert.Equal("1", nextGame.Count.text);
            Assert.True(nextGame.Button.activeSelf);
        }

        [Fact]
        public void AMoveForTheGameOnScreenBecomesADisplayCommandThatWaitsInTheQueue()
        {
            var planted = game.Players[One].Hand[0];
            GameHolder.Instance.CurrentGameGuid = game.Id;
            var running = new StepCommand(log, "running");
            // The running command holds the queue open, so the move has to wait behind it.
            manager.Display(running);

            LPManager._.Dispatch(PlantMove(), false);

            // Not applied yet: it waits in the interaction queue behind the running command.
            Assert.Equal(0, game.CardsPlanted);
            Assert.True(manager.Busy);

            // Resolving the running command frees the queue, and the waiting move command runs.
            running.Promise.Resolve();

            // The command applied the move with the live MessageManager, which shows it.
            Assert.Equal(new[] { planted }, game.Players[One].Fields[0]);
            // The live MessageManager first shows the planted card, then asks One to plant from
            // the hand again.
            Assert.Equal(new[] { "CardPlanted 0 " + planted, "HandPlanting" }, manager.Shown);
            Assert.False(manager.Busy);
        }

        [Fact]
        public void APriorityMoveForTheGameOnScreenGoesBeforeTheWaitingInteractions()
        {
            GameHolder.Instance.CurrentGameGuid = game.Id;
            var running = new StepCommand(log, "running");
            manager.Display(running);
            // This interaction settles at once and records CardsPlanted at the moment it runs.
            manager.Interaction(new StepCommand(log, "interaction", true, () => "after " + game.CardsPlanted + " planted"));

            LPManager._.Dispatch(PlantMove(), true);
            running.Promise.Resolve();

            // The "after 1 planted" entry proves the priority move ran before the waiting
            // interaction; the move itself writes nothing to the log.
            Assert.Equal(new[] { "running", "interaction after 1 planted" }, log);
        }
    }
}

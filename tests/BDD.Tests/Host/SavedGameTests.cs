/*
 * Keeps saved local games across runs of the program. DataFolder points BDD_DATA at a new
 * temporary directory and deletes that directory on dispose. It serves as the Client collection's
 * fixture and is also made anew for each SavedGameTests test, which afterwards puts back the
 * previous BDD_DATA. Each test starts a run with StartTests.Play, ends it with "quit", and checks
 * what the next run lists or resumes.
 */
using System;
using System.IO;
using System.Linq;
using garvoVo.Logic.BDD.Model;
using Host;
using UnityEngine;
using Xunit;

namespace BDD.Tests.Host
{
    /// <summary>
    /// The client's tests read and write the app's data folder: they get an empty one of their own.
    /// </summary>
    public class DataFolder : IDisposable
    {
        /// <summary>
        /// The Guid makes the folder name new each time. The constructor does not create the
        /// directory, so Dispose deletes it recursively only if it exists.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bdd-test-" + Guid.NewGuid());

        public DataFolder()
        {
            Environment.SetEnvironmentVariable("BDD_DATA", Path);
        }

        public void Dispose()
        {
            if (Directory.Exists(Path)) Directory.Delete(Path, true);
        }
    }

    /// <summary>
    /// A local game left open is saved by the quit of one run of the program and comes back in the next.
    /// </summary>
    [Collection("Client")]
    public class SavedGameTests : IDisposable
    {
        const string Hand = "Canvas/Game/Hand/ActiveSlot/";
        const string Field = "Canvas/Game/Fields/Left/Field";
        const string Gifts = "Canvas/Game/GiftsToPlace/";
        const string EndTurn = "click Canvas/Game/EndTurn";
        /// <summary>
        /// Field initializers run in the order they are written, so the old value is read before
        /// the new DataFolder replaces it.
        /// </summary>
        readonly string previous = Environment.GetEnvironmentVariable("BDD_DATA");
        readonly DataFolder folder = new DataFolder();

        public void Dispose()
        {
            folder.Dispose();
            Environment.SetEnvironmentVariable("BDD_DATA", previous);
        }

        static Game Current
        {
            get { return GameHolder.Instance.GetCurrentGameData().Data; }
        }

        [Fact]
        public void AGameLeftByQuitIsListedAndResumedByTheNextRun()
        {
            // Seed 1 against the AI: plant, offer a BlueBean, give it; the gifts wait to be placed.
            StartTests.Play(1, "click Canvas/Menu/MainPanel/LocalGame", "drag " + Hand + "GardenBean " + Field + "0", EndTurn,
                "click Canvas/Game/GiftPanel/Center/BlueBean", EndTurn,
                "drag Canvas/Game/GiftPanel/Local/Holder/BlueBean Canvas/Game/GiftPanel/Remote/Drop", EndTurn);
            Game left = Current;
            // The quit command prints no screen.
            Assert.Null(UserInput.Handle("quit"));

            string screen = StartTests.Play(1, "click Canvas/Menu/MainPanel/Running");
            // The game saved at quit is listed with its players, its state and the time it
            // started.
            Assert.Contains("Canvas/Menu/RunningPanel/Games/Game \"Player vs AI, running, started ", screen);
            screen = UserInput.Handle("click Canvas/Menu/RunningPanel/Games/Game");
            Assert.Equal(left.Id, Current.Id);
            Assert.Equal(left.Players[left.PlayerOneID].Hand, Current.Players[left.PlayerOneID].Hand);
            Assert.Equal(left.BeanCardDeck, Current.BeanCardDeck);
            // The resumed game still treats player two as the AI.
            Assert.Equal(new[] { left.PlayerTwoID }, GameHolder.Instance.GetCurrentGameData().AiPlayers);
            Assert.Contains(Field + "0/GardenBean", screen);
            Assert.Contains("Canvas/Game/Deck \"" + left.BeanCardDeck.Count + "\"", screen);
            // The gifts waiting to be placed when the game was saved are still waiting after
            // loading.
            Assert.Contains(Gifts + "Cards/ChiliBean", screen);

            // Play goes on: the gifts are placed and the turn ends in the draw phase.
            UserInput.Handle("drag " + Gifts + "Cards/ChiliBean " + Field + "2");
            UserInput.Handle("drag " + Gifts + "Cards/GreenBean " + Gifts + "Discard");
            screen = UserInput.Handle(EndTurn);
            Assert.DoesNotContain("error:", screen);
            Assert.Equal(new[] { BeanType.ChiliBean }, Current.Players[left.PlayerOneID].Fields[2]);
            // Placing both gifts and ending the turn moves the resumed game into the draw phase.
            Assert.Equal(GamePhase.DrawPhase, Current.GamePhase);
        }

        [Fact]
        public void AResumedGameThatEndedIsNotOfferedAgain()
        {
            StartTests.Play(1, "click Canvas/Menu/MainPanel/LocalGame", "quit");
            // The second run resumes the saved game, surrenders it and quits. The third run must
            // no longer list it.
            StartTests.Play(1, "click Canvas/Menu/MainPanel/Running", "click Canvas/Menu/RunningPanel/Games/Game", "click Canvas/Game/MenuButton",
                "click Canvas/Game/GameMenu/Surrender", "click Canvas/YesNo/Yes", "click Canvas/Game/GameOver/Quit", "quit");
            string screen = StartTests.Play(1, "click Canvas/Menu/MainPanel/Running");
            Assert.DoesNotContain("Canvas/Menu/RunningPanel/Games/Game", screen);
        }

        [Fact]
        public void AGameOfTwoPlayersOnOneDeviceThatEndedIsListedInItsRunOnly()
        {
            // The ended same-device game is still listed, marked as ended, in the run where it was
            // played.
            string screen = StartTests.Play(1, "click Canvas/Menu/MainPanel/SameDevice", "click Canvas/Game/NewTurn/BottomBar", "click Canvas/Game/MenuButton",
                "click Canvas/Game/GameMenu/Surrender", "click Canvas/YesNo/Yes", "click Canvas/Game/GameOver/Quit", "click Canvas/Menu/MainPanel/Running");
            Assert.Contains("Canvas/Menu/RunningPanel/Games/Game \"Player vs Player 2, ended, started ", screen);
            UserInput.Handle("quit");
            screen = StartTests.Play(1, "click Canvas/Menu/MainPanel/Running");
            Assert.DoesNotContain("Canvas/Menu/RunningPanel/Games/Game", screen);
        }

        [Fact]
        public void ASavedFileThatCantBeReadIsSkipped()
        {
            Directory.CreateDirectory(Path.Combine(folder.Path, "games"));
            // An empty file under games stands for a save that cannot be read.
            File.WriteAllText(Path.Combine(folder.Path, "games", "broken.gam"), "");
            EngineLoop.Reset();
            Scene.Build();
            string screen = UserInput.Start();
            // The failure is reported, and the run carries on with no games loaded.
            Assert.Contains("error: Loading /games/broken.gam failed", screen);
            Assert.Empty(GameHolder.Instance.Games);
            screen = UserInput.Handle("click Canvas/Menu/MainPanel/LocalGame");
            // A new local game still starts and deals its full deck after the failed load.
            Assert.Contains("Canvas/Game/Deck \"88\"", screen);
        }
    }
}

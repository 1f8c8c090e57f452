/*
 * Checks three ways a two-player game ends: an empty deck at the end of a turn, a surrender, and a
 * timeout. Each test starts from a scripted state and sets coins directly. It then calls the
 * manager or controller once. Finally it reads the phase, the GameEnded flag, the rank dictionary
 * and the order of the recorded Victory list.
 */
using System;
using System.Linq;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using Xunit;

namespace BDD.Tests.Logic
{
    public class GameEndTests
    {
        static readonly Guid One = Scenario.One;
        static readonly Guid Two = Scenario.Two;

        [Theory]
        [InlineData(4, 2, 1, 0)] // 5 coins against 3
        [InlineData(3, 3, 0, 0)] // 4 coins each share a rank
        public void AnEmptyDeckEndsTheGameWithEveryFieldScored(int oneCoins, int twoCoins, int oneRank, int twoRank)
        {
            // Clearing the deck before ending the turn is what makes this end of turn finish the
            // game.
            var mm = Scenario.AfterLastGift();
            var game = mm.Game;
            game.BeanCardDeck.Clear();
            game.Players[One].Coins = oneCoins;
            game.Players[Two].Coins = twoCoins;
            // Player one holds a RedBean on field 0 and a BlueBean on field 1: a single card each, worth nothing.
            Scenario.SetField(game.Players[One], 2, BeanType.RedBean, BeanType.RedBean);
            Scenario.SetField(game.Players[Two], 2, BeanType.BlueBean, BeanType.BlueBean, BeanType.BlueBean, BeanType.BlueBean);

            mm.RequestEndTurn(One);

            Assert.Equal(GamePhase.EndPhase, game.GamePhase);
            Assert.True(game.MetaGameInfos.GameEnded);
            Assert.All(game.Players.Values.SelectMany(p => p.Fields), Assert.Empty);
            // Each player gains exactly one coin while every field is cleared. In the first row,
            // 4+1=5 against 2+1=3 gives ranks 1 and 0. In the second, 4 and 4 tie, and both
            // players get rank 0.
            Assert.Equal(oneCoins + 1, game.Players[One].Coins);
            Assert.Equal(twoCoins + 1, game.Players[Two].Coins);
            var ranks = game.MetaGameInfos.PlayerIdRankDictionary;
            Assert.Equal(oneRank, ranks[One]);
            Assert.Equal(twoRank, ranks[Two]);
            // Victory holds both players, and the first of them has the highest rank.
            Assert.Equal(ranks.Values.Max(), ranks[mm.Victory[0]]);
            Assert.Equal(2, mm.Victory.Count);
        }

        [Fact]
        public void SurrenderingPutsTheSurrendererLastAndEndsTheGame()
        {
            var mm = RecordingMessageManager.Started(Scenario.Seed);
            mm.Game.Players[One].Coins = 0;
            mm.Game.Players[Two].Coins = 10;

            // Player two surrenders with 10 coins against 0, yet ends last, with a score of -1 and
            // rank 0.
            GameLogicController.Surrender(mm.Game, Two, mm);

            Assert.True(mm.Game.Players[Two].DroppedOut);
            Assert.Equal(-1f, mm.Game.Players[Two].ScorePlayer());
            Assert.Equal(new[] { One, Two }, mm.Victory);
            Assert.Equal(1, mm.Game.MetaGameInfos.PlayerIdRankDictionary[One]);
            Assert.Equal(0, mm.Game.MetaGameInfos.PlayerIdRankDictionary[Two]);
            Assert.True(mm.Game.MetaGameInfos.GameEnded);
            Assert.Equal(GamePhase.EndPhase, mm.Game.GamePhase);
        }

        [Fact]
        public void RunningOutOfTimeEndsTheGameForTheOtherPlayer()
        {
            var mm = RecordingMessageManager.Started(Scenario.Seed);

            // The id passed here is the winner's: player two gets rank 1, and the last recorded
            // message is EndGame for player two.
            GameLogicController.EndGameBecauseOfDueTime(mm.Game, Two, mm);

            Assert.Equal(Two, mm.Game.MetaGameInfos.WinnerId);
            Assert.Equal(1, mm.Game.MetaGameInfos.PlayerIdRankDictionary[Two]);
            Assert.Equal(0, mm.Game.MetaGameInfos.PlayerIdRankDictionary[One]);
            Assert.True(mm.Game.MetaGameInfos.GameEnded);
            Assert.Equal("EndGame " + Two, mm.Last);
        }
    }
}

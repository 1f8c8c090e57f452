using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using Xunit;

namespace BDD.Tests.Logic
{
    public class NewGameTests
    {
        static CustomGameDescription Description(int players)
        {
            var pairs = new List<PlayerIdNamePic>();
            for (var i = 1; i <= players; i++)
            {
                pairs.Add(new PlayerIdNamePic { Id = new Guid(i, 0, 0, new byte[8]), Name = "p" + i });
            }
            return new CustomGameDescription { GameId = Guid.NewGuid(), GameType = GameType.BDD, TurnTimeInMinutes = 5, SortedPlayerNamePairs = pairs };
        }

        [Fact]
        public void ANewGameDealsFiveBeansThreeBonusCardsAndThreeCoinsToEachPlayer()
        {
            var gd = Description(2);

            var game = new GameLogicController().CreateNewGame(gd);

            foreach (var player in game.Players.Values)
            {
                Assert.Equal(5, player.Hand.Count);
                Assert.Equal(3, player.BohnusCardsHand.Count);
                Assert.Equal(3, player.Coins);
                Assert.All(player.Fields, Assert.Empty);
            }
            // 104 beans less 6 set aside and 10 dealt; 32 bonus cards less 6 dealt.
            Assert.Equal(88, game.BeanCardDeck.Count);
            Assert.Equal(26, game.BohnusCardDeck.Count);
            Assert.Equal(gd.SortedPlayerNamePairs[0].Id, game.CurrentPlayer);
            Assert.Equal(gd.SortedPlayerNamePairs[1].Id, game.PlayerTwoID);
        }

        [Fact]
        public void TheSameSeedDealsTheSameGame()
        {
            var game = RecordingMessageManager.NewGame(11);

            Assert.Equal(Scenario.State(game), Scenario.State(RecordingMessageManager.NewGame(11)));
            Assert.NotEqual(Scenario.State(game), Scenario.State(RecordingMessageManager.NewGame(12)));
        }

        [Fact]
        public void ACopyOfTheGameSharesItsTurnSteps()
        {
            var game = RecordingMessageManager.NewGame(11);

            Assert.Equal(game.GetAllTurnSteps(), new Game(game).GetAllTurnSteps());
        }

        [Fact]
        public void ADescriptionWithoutExactlyTwoPlayersIsRefused()
        {
            Assert.Throws<Exception>(() => new GameLogicController().CreateNewGame(Description(3)));
        }

        [Fact]
        public void StartingTheGameAsksPlayerOneToPlant()
        {
            var mm = RecordingMessageManager.Started(Scenario.Seed);

            Assert.Equal(GamePhase.HandPlantingPhase, mm.Game.GamePhase);
            Assert.Equal(Scenario.One, mm.Game.CurrentPlayer);
            Assert.Equal(new[] { "HandPlanting" }, mm.Calls);
        }
    }
}

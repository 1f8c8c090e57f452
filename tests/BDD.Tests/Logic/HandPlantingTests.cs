using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using Xunit;

namespace BDD.Tests.Logic
{
    public class HandPlantingTests
    {
        static readonly Guid One = Scenario.One;
        static readonly Guid Two = Scenario.Two;

        [Fact]
        public void PlantingTheFirstCardAsksForAnotherAndTheSecondForTheEndOfTurn()
        {
            var mm = Scenario.HandPlanting(BeanType.RedBean, BeanType.BlackEyedBean, BeanType.BlueBean);

            mm.RequestPlaceHandPlant(One, 0);
            Assert.Equal("HandPlanting", mm.Last);
            mm.RequestPlaceHandPlant(One, 0);

            Assert.Equal("EndTurn", mm.Last);
            Assert.Equal(new[] { BeanType.RedBean, BeanType.BlackEyedBean }, mm.Game.Players[One].Fields[0]);
            Assert.Equal(new[] { BeanType.BlueBean }, mm.Game.Players[One].Hand);
            Assert.Equal(GamePhase.HandPlantingPhase, mm.Game.GamePhase);
        }

        [Fact]
        public void AFieldOfAnotherBeanTypeRefusesTheBean()
        {
            var mm = Scenario.HandPlanting(BeanType.GardenBean);
            Scenario.SetField(mm.Game.Players[One], 0, BeanType.BlueBean);
            var before = Scenario.State(mm.Game);

            // The action has no preconditions: CardController.PlantCard throws.
            Assert.Throws<Exception>(() => mm.RequestPlaceHandPlant(One, 0));

            Assert.Equal(before, Scenario.State(mm.Game));
            Assert.Equal(0, mm.Game.CardsPlanted);
        }

        [Fact]
        public void HarvestingAFieldPaysItsBeanometerAndDiscardsTheRest()
        {
            var mm = Scenario.HandPlanting(BeanType.RedBean);
            var one = mm.Game.Players[One];
            Scenario.SetField(one, 0, BeanType.RedBean, BeanType.RedBean, BeanType.RedBean, BeanType.RedBean);

            mm.RequestEvaluateField(One, 0);

            // Four RedBeans are worth 3 coins; those 3 cards become the coins, the fourth is discarded.
            Assert.Equal(6, one.Coins);
            Assert.Equal(new[] { BeanType.RedBean }, mm.Game.BeanCardDiscard);
            Assert.Empty(one.Fields[0]);
            Assert.Equal(0u, one.FieldBitSequences[0]);
            Assert.Contains("FieldEvaluated 0 3", mm.Calls);
            Assert.Equal("HandPlanting", mm.Last);
        }

        [Theory]
        [InlineData(1, 3, false)] // another field holds more: the single card stays
        [InlineData(0, 1, false)] // an empty field can't be harvested
        [InlineData(1, 1, true)]  // every field holds one card: the single card goes for nothing
        public void HarvestingASingleCardOrEmptyField(int cards, int cardsOnOtherFields, bool harvested)
        {
            var mm = Scenario.HandPlanting(BeanType.RedBean);
            var one = mm.Game.Players[One];
            Scenario.SetField(one, 0, Enumerable.Repeat(BeanType.GreenBean, cards).ToArray());
            Scenario.SetField(one, 1, Enumerable.Repeat(BeanType.SoyBean, cardsOnOtherFields).ToArray());
            Scenario.SetField(one, 2, Enumerable.Repeat(BeanType.BlueBean, cardsOnOtherFields).ToArray());
            var before = Scenario.State(mm.Game);

            if (harvested)
            {
                mm.RequestEvaluateField(One, 0);
                Assert.Empty(one.Fields[0]);
                Assert.Equal(3, one.Coins);
                Assert.Equal(new[] { BeanType.GreenBean }, mm.Game.BeanCardDiscard);
            }
            else
            {
                Assert.Throws<Exception>(() => mm.RequestEvaluateField(One, 0));
                Assert.Equal(before, Scenario.State(mm.Game));
            }
        }

        [Fact]
        public void EndingTheTurnAfterPlantingDraftsThreeGifts()
        {
            var mm = Scenario.HandPlanting(BeanType.RedBean);
            mm.RequestPlaceHandPlant(One, 0);
            var top = mm.Game.BeanCardDeck.Take(3).ToList();

            mm.RequestEndTurn(One);

            Assert.Equal(GamePhase.GiftingPhase, mm.Game.GamePhase);
            Assert.Equal(top, mm.Game.Gifts);
            Assert.Equal(85, mm.Game.BeanCardDeck.Count);
            Assert.Equal("Gifting", mm.Last);
            Assert.Equal(One, mm.Game.CurrentPlayer);
        }

        [Theory]
        [InlineData("plant by the other player", false)]
        [InlineData("plant outside hand planting", true)]
        [InlineData("end turn before planting", false)]
        [InlineData("harvest while gifting", true)]
        [InlineData("reply of the wrong kind", true)]
        [InlineData("reply with nothing asked", false)]
        public void RequestsOutOfTurnOrPhaseAreRefused(string request, bool gifting)
        {
            var mm = Scenario.HandPlanting(BeanType.RedBean, BeanType.RedBean);
            Scenario.SetField(mm.Game.Players[One], 1, BeanType.SoyBean, BeanType.SoyBean);
            if (gifting)
            {
                mm.RequestPlaceHandPlant(One, 0);
                mm.RequestEndTurn(One);
            }
            var requests = new Dictionary<string, Action>
            {
                { "plant by the other player", () => mm.RequestPlaceHandPlant(Two, 0) },
                { "plant outside hand planting", () => mm.RequestPlaceHandPlant(One, 0) },
                { "end turn before planting", () => mm.RequestEndTurn(One) },
                { "harvest while gifting", () => mm.RequestEvaluateField(One, 1) },
                { "reply of the wrong kind", () => mm.RequestCompleteBoolean(One, true) },
                { "reply with nothing asked", () => mm.RequestCompleteInteger(One, 0) }
            };
            var before = Scenario.State(mm.Game);

            Assert.Throws<Exception>(requests[request]);

            Assert.Equal(before, Scenario.State(mm.Game));
        }

        [Theory]
        [InlineData(true)]  // the owner is the current player: shown at once
        [InlineData(false)] // the opponent's card: held back until the turn ends
        public void PlantingThatCompletesABonusCardScoresIt(bool ownerIsCurrent)
        {
            var mm = Scenario.HandPlanting(BeanType.BlackEyedBean);
            var owner = mm.Game.Players[ownerIsCurrent ? One : Two];
            var threeRuns = new BohnusCard { Id = 3, Sequence = new List<int> { 1, 1, 1 }, BitSequence = 7, SequenceTotalLength = 3, Value = 10 };
            mm.Game.Players[One].BohnusCardsHand = new List<BohnusCard>();
            mm.Game.Players[Two].BohnusCardsHand = new List<BohnusCard>();
            owner.BohnusCardsHand.Add(threeRuns);
            Scenario.SetField(mm.Game.Players[One], 0, BeanType.GardenBean, BeanType.RedBean);

            mm.RequestPlaceHandPlant(One, 0);

            Assert.Equal(new[] { threeRuns }, owner.CompletedBohnusCards);
            Assert.Empty(owner.BohnusCardsHand);
            // 3 coins, a hundredth of the card's value, and 1 for completing it.
            Assert.Equal(4.1f, owner.ScorePlayer(), 3);
            Assert.Equal(ownerIsCurrent, mm.Calls.Contains("BohnusCardCompleted 3"));
            Assert.Equal(ownerIsCurrent ? 0 : 1, mm.Game.BohnusToDisplay.Count);

            mm.RequestEndTurn(One);

            Assert.Single(mm.Calls, "BohnusCardCompleted 3");
            Assert.Empty(mm.Game.BohnusToDisplay);
        }

        [Fact]
        public void ARunTooLongInsideTheSequenceCompletesNothing()
        {
            var mm = Scenario.HandPlanting(BeanType.BlackEyedBean);
            var one = mm.Game.Players[One];
            var threeRuns = new BohnusCard { Id = 3, Sequence = new List<int> { 1, 1, 1 }, BitSequence = 7, SequenceTotalLength = 3, Value = 10 };
            one.BohnusCardsHand = new List<BohnusCard> { threeRuns };
            mm.Game.Players[Two].BohnusCardsHand = new List<BohnusCard>();
            Scenario.SetField(one, 0, BeanType.GardenBean, BeanType.RedBean, BeanType.RedBean);

            mm.RequestPlaceHandPlant(One, 0);

            Assert.Empty(one.CompletedBohnusCards);
            Assert.Equal(new[] { threeRuns }, one.BohnusCardsHand);
        }
    }
}

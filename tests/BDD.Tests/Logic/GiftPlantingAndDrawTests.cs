/*
 * Checks the phase after gifting, in which gifts wait to be planted, then the drawing of cards and
 * the discard of a bonus card. Each test starts from a Scenario state and may overwrite gift lists
 * and flags on the game directly. It then sends requests through the recording manager and reads
 * both the game and the recorded calls. In RequestCompleteInteger2 the first number picks a gift
 * from the list to place and the second picks a field, where -1 means discard. A refused request
 * throws a plain Exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.BDD.Model;
using Xunit;

namespace BDD.Tests.Logic
{
    public class GiftPlantingAndDrawTests
    {
        static readonly Guid One = Scenario.One;
        static readonly Guid Two = Scenario.Two;

        [Fact]
        public void GiftsArePlantedOrDiscardedByTheTurnPlayerThenByTheReceiverThenCardsAreDrawn()
        {
            var mm = Scenario.GiftPlanting();
            Assert.Equal("GiftPlanting 2", mm.Last);

            // The turn player puts the gift at 1 on field 1, then discards the gift now at 0, the
            // SoyBean. After both moves the manager asks for the end of the turn.
            mm.RequestCompleteInteger2(One, 1, 1);
            mm.RequestCompleteInteger2(One, 0, -1);
            Assert.Equal("EndTurn", mm.Last);
            mm.RequestEndTurn(One);
            // Ending the turn hands planting to the receiver, who has one gift left to place.
            Assert.Equal("GiftPlanting 1", mm.Last);
            mm.RequestCompleteInteger2(Two, 0, 0);
            mm.RequestEndTurn(Two);

            Assert.Equal(new[] { BeanType.BlueBean }, mm.Game.Players[One].Fields[1]);
            Assert.Equal(new[] { BeanType.SoyBean }, mm.Game.BeanCardDiscard);
            Assert.Contains("CardDiscarded SoyBean", mm.Calls);
            Assert.Equal(new[] { BeanType.RedBean }, mm.Game.Players[Two].Fields[0]);
            // Once both players have placed their gifts, the game moves to drawing: player one
            // holds two hand cards and is asked to discard a bonus card.
            Assert.Equal(GamePhase.DrawPhase, mm.Game.GamePhase);
            Assert.Equal(2, mm.Game.Players[One].Hand.Count);
            Assert.Equal("DiscardBohnus", mm.Last);
            Assert.Equal(One, mm.Game.CurrentPlayer);
        }

        [Fact]
        public void PlantingTheGiftReceivedFromTheOpponentLetsTheNextOneBeDiscarded()
        {
            var mm = Scenario.GiftPlanting();
            mm.Game.GiftsToPlace[One] = new List<BeanType> { BeanType.RedBean, BeanType.SoyBean, BeanType.BlueBean };
            // With the first gift not discardable, it must be planted first. The RedBean lands on
            // field 0 beside the RedBean already there, and only then may the SoyBean, now at
            // index 0, go to the discard.
            mm.Game.FirstGiftDiscardable = false;

            mm.RequestCompleteInteger2(One, 0, 0);
            mm.RequestCompleteInteger2(One, 0, -1);

            Assert.Equal(new[] { BeanType.RedBean, BeanType.RedBean }, mm.Game.Players[One].Fields[0]);
            Assert.Equal(new[] { BeanType.SoyBean }, mm.Game.BeanCardDiscard);
            Assert.Equal(new[] { BeanType.BlueBean }, mm.Game.GiftsToPlace[One]);
        }

        [Theory]
        [InlineData(false, false, true, 1)] // only the turn player may discard
        [InlineData(true, true, true, 1)]   // only one discard a phase
        [InlineData(true, false, false, 0)] // not the gift received from the opponent
        public void DiscardingAGiftIsRefused(bool turnPlayer, bool discardedBefore, bool firstDiscardable, int index)
        {
            var mm = Scenario.GiftPlanting();
            var player = turnPlayer ? One : Two;
            mm.Game.CurrentPlayer = player;
            mm.Game.GiftsToPlace[player] = new List<BeanType> { BeanType.RedBean, BeanType.SoyBean };
            mm.Game.DiscardedGift = discardedBefore;
            mm.Game.FirstGiftDiscardable = firstDiscardable;

            // Each row breaks one condition for discarding. Either the requester is not the turn
            // player, or a gift was already discarded this phase, or the gift at index 0 is not
            // discardable.
            Assert.Throws<Exception>(() => mm.RequestCompleteInteger2(player, index, -1));

            Assert.Empty(mm.Game.BeanCardDiscard);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)] // the bonus deck is reshuffled from its discard pile
        public void DiscardingABonusCardRefillsTheHandToThree(bool emptyDeck)
        {
            var mm = Scenario.AfterLastGift();
            mm.RequestEndTurn(One);
            var one = mm.Game.Players[One];
            var discarded = one.BohnusCardsHand[1];
            if (emptyDeck)
            {
                mm.Game.BohnusCardDeck.Clear();
            }
            // The card expected back is the top of the bonus deck. With an empty deck it is the
            // card just discarded, because the deck is refilled from its discard pile.
            var refill = emptyDeck ? discarded : mm.Game.BohnusCardDeck[0];

            // Discarding the bonus card at 1 leaves two in hand. The refill to three comes only
            // after both players end the turn.
            mm.RequestCompleteInteger(One, 1);
            Assert.Equal(new[] { discarded }, mm.Game.BohnusCardDiscard);
            Assert.Equal(2, one.BohnusCardsHand.Count);
            mm.RequestEndTurn(One);
            Assert.Equal("DiscardBohnus", mm.Last);
            // Player two sends -1, and its hand stays at three.
            mm.RequestCompleteInteger(Two, -1);
            mm.RequestEndTurn(Two);

            Assert.Equal(3, one.BohnusCardsHand.Count);
            Assert.Contains(refill, one.BohnusCardsHand);
            Assert.Equal(3, mm.Game.Players[Two].BohnusCardsHand.Count);
            Assert.Equal(emptyDeck, mm.Calls.Contains("ReshuffleBohnus"));
            // The turn passes to player two.
            Assert.Equal(GamePhase.HandPlantingPhase, mm.Game.GamePhase);
            Assert.Equal(Two, mm.Game.TurnPlayer);
            Assert.Equal("HandPlanting", mm.Last);
        }
    }
}

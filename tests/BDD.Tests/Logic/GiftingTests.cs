using System;
using System.Collections.Generic;
using garvoVo.Logic.BDD.Model;
using Xunit;

namespace BDD.Tests.Logic
{
    public class GiftingTests
    {
        static readonly Guid One = Scenario.One;
        static readonly Guid Two = Scenario.Two;
        static readonly BeanType[] RedSoyBlue = { BeanType.RedBean, BeanType.SoyBean, BeanType.BlueBean };
        static readonly BeanType[] SoySoyBlue = { BeanType.SoyBean, BeanType.SoyBean, BeanType.BlueBean };

        [Theory]
        [InlineData(true)]  // manual gifting: the offerer confirms the end of the turn first
        [InlineData(false)] // auto gifting: the opponent is asked at once
        public void OfferingABeanTypeAsksTheOpponentToAcceptIt(bool manualGifting)
        {
            var mm = Scenario.Gifting(RedSoyBlue);
            mm.Game.Players[One].ManualGifting = manualGifting;

            mm.RequestCompleteInteger(One, (int)BeanType.SoyBean);
            if (manualGifting)
            {
                Assert.Equal("EndTurn", mm.Last);
                mm.RequestEndTurn(One);
            }

            Assert.Equal("AcceptGift SoyBean", mm.Last);
            Assert.Equal(Two, mm.Game.CurrentPlayer);
            Assert.Equal(BeanType.SoyBean, mm.Game.CurrentGiftCard);
            Assert.NotEqual(Guid.Empty, mm.Game.GiftCards[(int)BeanType.SoyBean].OfferReceiver);
        }

        [Theory]
        [InlineData(true)]  // among the drafted gifts
        [InlineData(false)] // in the offerer's hand
        public void AcceptingAnOfferTheOffererCanMakeGoodAsksForTheExactCard(bool drafted)
        {
            var mm = Scenario.Offered(BeanType.RedBean, drafted ? RedSoyBlue : SoySoyBlue);
            mm.Game.Players[One].Hand = new List<BeanType> { drafted ? BeanType.GardenBean : BeanType.RedBean };

            mm.RequestCompleteBoolean(Two, true);
            Assert.Equal("EndTurn", mm.Last);
            mm.RequestEndTurn(Two);

            Assert.Equal("ChooseExactCardToGift RedBean", mm.Last);
            Assert.Equal(One, mm.Game.CurrentPlayer);
            Assert.DoesNotContain("Bluff", mm.Calls);
        }

        [Theory]
        [InlineData(true, 3, 2, 4)]  // the turn player bluffed
        [InlineData(true, 0, 0, 3)]  // a bluffer without coins pays nothing
        [InlineData(false, 3, 2, 4)] // player two bluffed: the card among player one's drafted gifts is not player two's
        public void ACaughtBluffCostsTheBlufferACoin(bool byTurnPlayer, int coins, int blufferCoins, int callerCoins)
        {
            var mm = byTurnPlayer ? Scenario.Offered(BeanType.RedBean, SoySoyBlue) : Scenario.CounterOffered(BeanType.RedBean, RedSoyBlue);
            var bluffer = byTurnPlayer ? One : Two;
            var caller = Scenario.Other(bluffer);
            mm.Game.Players[bluffer].Hand = new List<BeanType> { BeanType.GardenBean };
            mm.Game.Players[bluffer].Coins = coins;
            var drafted = new List<BeanType>(mm.Game.Gifts);

            mm.RequestCompleteBoolean(caller, true);

            Assert.Contains("Bluff", mm.Calls);
            Assert.Equal(blufferCoins, mm.Game.Players[bluffer].Coins);
            Assert.Equal(callerCoins, mm.Game.Players[caller].Coins);
            // The turn player keeps all drafted gifts, and may discard any of them.
            Assert.Equal(drafted, mm.Game.GiftsToPlace[One]);
            Assert.Empty(mm.Game.GiftsToPlace[Two]);
            Assert.True(mm.Game.FirstGiftDiscardable);
            Assert.Equal("EndTurn", mm.Last);
            Assert.Equal(caller, mm.Game.CurrentPlayer);
        }

        [Theory]
        [InlineData(BeanType.GardenBean, true)] // the first type of the preferences is called
        [InlineData(BeanType.RedBean, false)]   // the second is declined while the first is still to offer
        public void AnAutoGiftingPlayerCallsTheOfferOfItsFirstPreferredType(BeanType offered, bool called)
        {
            var mm = Scenario.Gifting(RedSoyBlue);
            mm.Game.Players[Two].ManualGifting = false;

            mm.RequestCompleteInteger(One, (int)offered);
            mm.RequestEndTurn(One);

            Assert.DoesNotContain("AcceptGift " + offered, mm.Calls);
            Assert.Equal(called, mm.Calls.Contains("Bluff") || mm.Calls.Contains("ChooseExactCardToGift " + offered));
        }

        [Fact]
        public void DecliningAnOfferLetsTheDeclinerNameACard()
        {
            var mm = Scenario.Offered(BeanType.RedBean, RedSoyBlue);

            mm.RequestCompleteBoolean(Two, false);

            Assert.Equal("Gifting", mm.Last);
            Assert.Equal(Two, mm.Game.CurrentPlayer);
            Assert.Empty(mm.Game.GiftsToPlace[One]);
        }

        [Theory]
        [InlineData(false)] // a human's end of turn is asked for by the rules themselves
        [InlineData(true)]  // an AI ends its own turn
        public void WhenEveryTypeWasOfferedTheLastOfferIsAcceptedForTheOpponent(bool opponentIsAi)
        {
            var mm = Scenario.Gifting(RedSoyBlue);
            mm.Game.Players[Two].IsAI = opponentIsAi;
            foreach (var giftCard in mm.Game.GiftCards)
            {
                giftCard.OfferReceiver = giftCard.BeanType == BeanType.RedBean ? Guid.Empty : Two;
            }

            mm.RequestCompleteInteger(One, (int)BeanType.RedBean);
            mm.RequestEndTurn(One);

            Assert.DoesNotContain("AcceptGift RedBean", mm.Calls);
            Assert.Equal(opponentIsAi ? "EndTurn" : "ChooseExactCardToGift RedBean", mm.Last);
            Assert.Equal(opponentIsAi ? Two : One, mm.Game.CurrentPlayer);
        }

        [Theory]
        [InlineData(true, false, 2)] // the turn player gives a drafted gift and keeps the other two
        [InlineData(true, true, 3)]  // the turn player gives from hand and keeps all three
        [InlineData(false, true, 4)] // player two gives from hand: it comes first, then the three drafted gifts
        public void ChoosingTheExactCardGivesItToTheCaller(bool byTurnPlayer, bool fromHand, int turnPlayerGifts)
        {
            var mm = byTurnPlayer ? Scenario.Offered(BeanType.RedBean, RedSoyBlue) : Scenario.CounterOffered(BeanType.RedBean, RedSoyBlue);
            var giver = byTurnPlayer ? One : Two;
            var caller = Scenario.Other(giver);
            mm.Game.Players[giver].Hand = new List<BeanType> { BeanType.GardenBean, BeanType.RedBean };
            mm.RequestCompleteBoolean(caller, true);
            mm.RequestEndTurn(caller);

            mm.RequestCompleteIntegerBoolean(giver, fromHand ? 1 : 0, fromHand);

            Assert.Equal(BeanType.RedBean, mm.Game.GiftsToPlace[caller][0]);
            Assert.Equal(turnPlayerGifts, mm.Game.GiftsToPlace[One].Count);
            Assert.Equal(fromHand ? 1 : 2, mm.Game.Players[giver].Hand.Count);
            // Only a card forced on the turn player is kept from the discard.
            Assert.Equal(byTurnPlayer, mm.Game.FirstGiftDiscardable);
            Assert.Contains("GiftedExactCard RedBean " + fromHand, mm.Calls);
            Assert.Equal("EndTurn", mm.Last);
        }

        [Theory]
        [InlineData(true, 1, false)]  // the drafted gift at 1 is a SoyBean
        [InlineData(true, 0, true)]   // the hand card at 0 is a GardenBean
        [InlineData(false, 0, false)] // only the turn player drafted the gifts
        public void ChoosingAnotherCardIsRefused(bool byTurnPlayer, int index, bool fromHand)
        {
            var mm = byTurnPlayer ? Scenario.Offered(BeanType.RedBean, RedSoyBlue) : Scenario.CounterOffered(BeanType.RedBean, RedSoyBlue);
            var giver = byTurnPlayer ? One : Two;
            mm.Game.Players[giver].Hand = new List<BeanType> { BeanType.GardenBean, BeanType.RedBean };
            mm.RequestCompleteBoolean(Scenario.Other(giver), true);
            mm.RequestEndTurn(Scenario.Other(giver));

            Assert.Throws<Exception>(() => mm.RequestCompleteIntegerBoolean(giver, index, fromHand));

            Assert.Equal(new[] { BeanType.GardenBean, BeanType.RedBean }, mm.Game.Players[giver].Hand);
            Assert.Equal(RedSoyBlue, mm.Game.Gifts);
        }
    }
}

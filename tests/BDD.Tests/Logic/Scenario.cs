using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.BDD.Model;

namespace BDD.Tests.Logic
{
    /// <summary>
    /// Seeded games played, through the recording manager, up to the point a test starts from. Player one is the
    /// turn player throughout.
    /// </summary>
    public static class Scenario
    {
        public const int Seed = 7;
        public static readonly Guid One = RecordingMessageManager.One;
        public static readonly Guid Two = RecordingMessageManager.Two;

        public static Guid Other(Guid player)
        {
            return player == One ? Two : One;
        }

        /// <summary>Player one is asked to plant, holding this hand.</summary>
        public static RecordingMessageManager HandPlanting(params BeanType[] hand)
        {
            var mm = RecordingMessageManager.Started(Seed);
            mm.Game.Players[One].Hand = hand.ToList();
            return mm;
        }

        /// <summary>Player one planted a RedBean on field 0 and ended the turn, drafting these gifts.</summary>
        public static RecordingMessageManager Gifting(params BeanType[] gifts)
        {
            var mm = HandPlanting(BeanType.RedBean);
            mm.RequestPlaceHandPlant(One, 0);
            mm.RequestEndTurn(One);
            mm.Game.Gifts = gifts.ToList();
            return mm;
        }

        /// <summary>Player one offered the type; player two is asked to accept it.</summary>
        public static RecordingMessageManager Offered(BeanType offered, params BeanType[] gifts)
        {
            var mm = Gifting(gifts);
            mm.RequestCompleteInteger(One, (int)offered);
            mm.RequestEndTurn(One);
            return mm;
        }

        /// <summary>Player two declined a GardenBean and offered the type; player one is asked to accept it.</summary>
        public static RecordingMessageManager CounterOffered(BeanType offered, params BeanType[] gifts)
        {
            var mm = Offered(BeanType.GardenBean, gifts);
            mm.RequestCompleteBoolean(Two, false);
            mm.RequestCompleteInteger(Two, (int)offered);
            mm.RequestEndTurn(Two);
            return mm;
        }

        /// <summary>
        /// Player one gave the accepted RedBean from the drafted Red, Soy, Blue: player one is asked to plant Soy and
        /// Blue, player two has the Red to plant after.
        /// </summary>
        public static RecordingMessageManager GiftPlanting()
        {
            var mm = Offered(BeanType.RedBean, BeanType.RedBean, BeanType.SoyBean, BeanType.BlueBean);
            mm.RequestCompleteBoolean(Two, true);
            mm.RequestEndTurn(Two);
            mm.RequestCompleteIntegerBoolean(One, 0, false);
            mm.RequestEndTurn(One);
            return mm;
        }

        /// <summary>Player one planted the last gift left, a BlueBean on field 1, and is asked to end the turn.</summary>
        public static RecordingMessageManager AfterLastGift()
        {
            var mm = GiftPlanting();
            mm.Game.GiftsToPlace[One] = new List<BeanType> { BeanType.BlueBean };
            mm.Game.GiftsToPlace[Two].Clear();
            mm.RequestCompleteInteger2(One, 0, 1);
            return mm;
        }

        /// <summary>Sets a field, keeping its bit stream in step as planting would.</summary>
        public static void SetField(Player player, int index, params BeanType[] cards)
        {
            player.Fields[index] = new List<BeanType>();
            player.FieldBitSequences[index] = 0;
            foreach (var card in cards)
            {
                player.FieldBitSequences[index] <<= 1;
                if (player.Fields[index].Count == 0 || player.Fields[index].Last() != card)
                {
                    player.FieldBitSequences[index] |= 1;
                }
                player.Fields[index].Add(card);
            }
        }

        /// <summary>What the players and the table hold, to compare two games.</summary>
        public static string State(Game g)
        {
            var parts = new List<string> { g.GamePhase + " current " + g.CurrentPlayer + " turn " + g.TurnPlayer };
            foreach (var id in g.PlayerGuidsSorted)
            {
                var p = g.Players[id];
                parts.Add(id + " hand " + string.Join(",", p.Hand) + " coins " + p.Coins
                    + " fields " + string.Join("|", p.Fields.Select(f => string.Join(",", f)))
                    + " bonus " + string.Join(",", p.BohnusCardsHand.Select(b => b.Id))
                    + " completed " + string.Join(",", p.CompletedBohnusCards.Select(b => b.Id))
                    + " gifts " + string.Join(",", g.GiftsToPlace[id]));
            }
            parts.Add("deck " + string.Join(",", g.BeanCardDeck) + " discard " + string.Join(",", g.BeanCardDiscard)
                + " drafted " + string.Join(",", g.Gifts) + " bonusdeck " + string.Join(",", g.BohnusCardDeck.Select(b => b.Id)));
            return string.Join("\n", parts);
        }
    }
}

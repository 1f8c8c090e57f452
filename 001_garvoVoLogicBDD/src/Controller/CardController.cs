/*
 * Builds the bean card game's card data and applies its card rules to shared Game and Player
 * state. Templates give each bean type its deck count and harvest thresholds, and the bean deck
 * and bonus deck are shuffled by sorting on random keys and drawn from the front. Planting appends
 * a card to a field and updates a per-field bit pattern that marks where each run of one type
 * begins. CheckBohnuses matches those patterns against bonus cards, and EvaluateField turns a
 * field into coins and discards. Plantings, harvests and bonus completions are reported through
 * the message manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.BDD.Model;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.BDD.Controller
{
	public static class CardController
	{
		#region StaticData
		#region BeanCard
		/// <summary>
		/// Returns new template objects on every call. EvaluateField looks templates up by
		/// (int)BeanType, so the list it reads must follow the enum's numeric order.
		/// </summary>
		public static List<BeanCard> CreateBeanCardTemplates()
		{
			return new List<BeanCard>()
			{
				#region GardenBean
				new BeanCard()
				{
					// AmountInDeck is how many copies CreateBeanCardDeck adds, so these eight
					// templates give a 104-card deck. Each Beanometer pair maps a minimum card
					// count (Key) to coins (Value), in ascending Key order as EvaluateField
					// expects. NextCardType ends with None, but CanPlantCard checks adjacency by
					// enum number rather than by reading it.
					AmountInDeck=6,
					BeanType=BeanType.GardenBean,
					Beanometer=new List<KeyValuePair<int,int>>(){
						new KeyValuePair<int, int>(2,2),
						new KeyValuePair<int, int>(3,3),
					},
					NextCardType= BeanType.RedBean
				},
				#endregion
				#region RedBean
				new BeanCard()
				{
					AmountInDeck=8,
					BeanType=BeanType.RedBean,
					Beanometer=new List<KeyValuePair<int,int>>(){
						new KeyValuePair<int, int>(2,1),
						new KeyValuePair<int, int>(3,2),
						new KeyValuePair<int, int>(4,3),
						new KeyValuePair<int, int>(5,4),
					},
					NextCardType= BeanType.BlackEyedBean
				},
				#endregion
				#region BlackEyedBean
				new BeanCard()
				{
					AmountInDeck=10,
					BeanType=BeanType.BlackEyedBean,
					Beanometer=new List<KeyValuePair<int,int>>(){
						new KeyValuePair<int, int>(2,1),
						new KeyValuePair<int, int>(4,2),
						new KeyValuePair<int, int>(5,3),
						new KeyValuePair<int, int>(6,4),
					},
					NextCardType=BeanType.SoyBean
				},
				#endregion
				#region SoyBean
				new BeanCard()
				{
					AmountInDeck=12,
					BeanType=BeanType.SoyBean,
					Beanometer=new List<KeyValuePair<int,int>>(){
						new KeyValuePair<int, int>(2,1),
						new KeyValuePair<int, int>(4,2),
						new KeyValuePair<int, int>(6,3),
						new KeyValuePair<int, int>(7,4),
					},
					NextCardType=BeanType.GreenBean
				},
				#endregion
				#region GreenBean
				new BeanCard()
				{
					AmountInDeck=14,
					BeanType=BeanType.GreenBean,
					Beanometer=new List<KeyValuePair<int,int>>(){
						new KeyValuePair<int, int>(3,1),
						new KeyValuePair<int, int>(5,2),
						new KeyValuePair<int, int>(6,3),
						new KeyValuePair<int, int>(7,4),
					},
					NextCardType=BeanType.StinkBean
				},
				#endregion
				#region Stink
				new BeanCard()
				{
					AmountInDeck=16,
					BeanType=BeanType.StinkBean,
					Beanometer=new List<KeyValuePair<int,int>>(){
						new KeyValuePair<int, int>(3,1),
						new KeyValuePair<int, int>(5,2),
						new KeyValuePair<int, int>(7,3),
						new KeyValuePair<int, int>(8,4),
					},
					NextCardType=BeanType.ChiliBean
				},
				#endregion
				#region ChiliBean
				new BeanCard()
				{
					AmountInDeck=18,
					BeanType=BeanType.ChiliBean,
					Beanometer=new List<KeyValuePair<int,int>>(){
						new KeyValuePair<int, int>(3,1),
						new KeyValuePair<int, int>(6,2),
						new KeyValuePair<int, int>(8,3),
						new KeyValuePair<int, int>(9,4),
					},
					NextCardType=BeanType.BlueBean
				},
				#endregion
				#region BlueBean
				new BeanCard()
				{
					AmountInDeck=20,
					BeanType=BeanType.BlueBean,
					Beanometer=new List<KeyValuePair<int,int>>(){
						new KeyValuePair<int, int>(4,1),
						new KeyValuePair<int, int>(6,2),
						new KeyValuePair<int, int>(8,3),
						new KeyValuePair<int, int>(10,4),
					},
					NextCardType=BeanType.None
				},
				#endregion
			};
		}
        #endregion
        #region BohnusCard
        /// <summary>
        /// Builds 32 bonus cards with Ids 0 to 31, and several share a pattern (Ids 2 and 12, for
        /// instance). With a null random the list stays in Id order; otherwise each card gets one
        /// random sort key.
        /// </summary>
        public static List<BohnusCard> CreateBonusCardDeck(CoreClrRandom random)
        {
            var Result = new List<BohnusCard>();
            // Sequence lists run lengths from oldest to newest. BitSequence writes each run as a 1
            // followed by length minus one zeros, with the oldest run in the highest bits, and
            // SequenceTotalLength is the sum of the runs. Here 1,1,1,2 gives 11110 = 30 over 5
            // cards, the pattern PlantCard builds when four different types are planted and the
            // fourth is repeated.
            Result.Add(new BohnusCard() { Id=0, Sequence = new List<int> { 1, 1, 1, 2 }, BitSequence=  30, SequenceTotalLength= 5, Value=100 });
            // A single run of 7 is 1000000 = 64; 7 is the largest length the mask table in
            // ContainsSubsequence can index.
            Result.Add(new BohnusCard() { Id=1, Sequence = new List<int> { 7 }, BitSequence=  64, SequenceTotalLength= 7, Value=100 });
            Result.Add(new BohnusCard() { Id=2, Sequence = new List<int> { 1, 3 }, BitSequence=  12, SequenceTotalLength= 4, Value=10 });
            Result.Add(new BohnusCard() { Id=3, Sequence = new List<int> { 1, 1, 1 }, BitSequence=  7, SequenceTotalLength= 3, Value=10 });
            Result.Add(new BohnusCard() { Id=4, Sequence = new List<int> { 2, 2 }, BitSequence=  10, SequenceTotalLength= 4, Value=10 });
            Result.Add(new BohnusCard() { Id=5, Sequence = new List<int> { 1, 2, 1 }, BitSequence=  13, SequenceTotalLength= 4, Value=40 });
            Result.Add(new BohnusCard() { Id=6, Sequence = new List<int> { 5 }, BitSequence=  16, SequenceTotalLength= 5, Value=10 });
            Result.Add(new BohnusCard() { Id=7, Sequence = new List<int> { 3, 2 }, BitSequence=  18, SequenceTotalLength= 5, Value=40 });
            Result.Add(new BohnusCard() { Id=8, Sequence = new List<int> { 4, 1 }, BitSequence=  17, SequenceTotalLength= 5, Value=70 });
            Result.Add(new BohnusCard() { Id=9, Sequence = new List<int> { 1, 2, 1 }, BitSequence=  13, SequenceTotalLength= 4, Value=40 });
            Result.Add(new BohnusCard() { Id=10, Sequence = new List<int> { 5 }, BitSequence=  16, SequenceTotalLength= 5, Value=10 });
            Result.Add(new BohnusCard() { Id=11, Sequence = new List<int> { 2, 1, 1 }, BitSequence=  11, SequenceTotalLength= 4, Value=40 });
            Result.Add(new BohnusCard() { Id=12, Sequence = new List<int> { 1, 3 }, BitSequence=  12, SequenceTotalLength= 4, Value=10 });
            Result.Add(new BohnusCard() { Id=13, Sequence = new List<int> { 1, 1, 1 }, BitSequence=  7, SequenceTotalLength= 3, Value=10 });
            Result.Add(new BohnusCard() { Id=14, Sequence = new List<int> { 1, 1, 1, 1 }, BitSequence=  15, SequenceTotalLength= 4, Value=70 });
            Result.Add(new BohnusCard() { Id=15, Sequence = new List<int> { 1, 2, 2 }, BitSequence=  26, SequenceTotalLength= 5, Value=70 });
            Result.Add(new BohnusCard() { Id=16, Sequence = new List<int> { 6 }, BitSequence=  32, SequenceTotalLength= 6, Value=70 });
            Result.Add(new BohnusCard() { Id=17, Sequence = new List<int> { 3, 1 }, BitSequence=  9, SequenceTotalLength= 4, Value=10 });
            Result.Add(new BohnusCard() { Id=18, Sequence = new List<int> { 3, 1 }, BitSequence=  9, SequenceTotalLength= 4, Value=10 });
            Result.Add(new BohnusCard() { Id=19, Sequence = new List<int> { 2, 3 }, BitSequence=  20, SequenceTotalLength= 5, Value=40 });
            Result.Add(new BohnusCard() { Id=20, Sequence = new List<int> { 1, 4 }, BitSequence=  24, SequenceTotalLength= 5, Value=40 });
            Result.Add(new BohnusCard() { Id=21, Sequence = new List<int> { 4, 2 }, BitSequence=  34, SequenceTotalLength= 6, Value=100 });
            Result.Add(new BohnusCard() { Id=22, Sequence = new List<int> { 1, 3, 1 }, BitSequence=  25, SequenceTotalLength= 5, Value=70 });
            Result.Add(new BohnusCard() { Id=23, Sequence = new List<int> { 2, 4 }, BitSequence=  40, SequenceTotalLength= 6, Value=70 });
            Result.Add(new BohnusCard() { Id=24, Sequence = new List<int> { 2, 1, 2 }, BitSequence=  22, SequenceTotalLength= 5, Value=70 });
            Result.Add(new BohnusCard() { Id=25, Sequence = new List<int> { 3, 3 }, BitSequence=  36, SequenceTotalLength= 6, Value=70 });
            Result.Add(new BohnusCard() { Id=26, Sequence = new List<int> { 2, 2, 1 }, BitSequence=  21, SequenceTotalLength= 5, Value=70 });
            Result.Add(new BohnusCard() { Id=27, Sequence = new List<int> { 2, 2 }, BitSequence=  10, SequenceTotalLength= 4, Value=10 });
            Result.Add(new BohnusCard() { Id=28, Sequence = new List<int> { 3, 1, 1 }, BitSequence=  19, SequenceTotalLength= 5, Value=70 });
            Result.Add(new BohnusCard() { Id=29, Sequence = new List<int> { 1, 1, 2 }, BitSequence=  14, SequenceTotalLength= 4, Value=40 });
            Result.Add(new BohnusCard() { Id=30, Sequence = new List<int> { 1, 1, 3 }, BitSequence=  28, SequenceTotalLength= 5, Value=70 });
            Result.Add(new BohnusCard() { Id=31, Sequence = new List<int> { 2, 1, 1 }, BitSequence=  11, SequenceTotalLength= 4, Value=40 });
            return random != null ? Result.OrderBy(a => random.Next()).ToList() : Result;
        }
        #endregion
        #endregion

        
		/// <summary>
		/// Each template adds AmountInDeck copies of its type, so the deck holds bare BeanType
		/// values rather than templates. The shuffle always uses rng.
		/// </summary>
		public static List<BeanType> CreateBeanCardDeck(List<BeanCard> templates, CoreClrRandom rng)
		{
			var Result = new List<BeanType>();
			foreach (var Template in templates)
			{
				Result.AddRange(Enumerable.Repeat(Template.BeanType, Template.AmountInDeck));
			}
			return Result.OrderBy(a=>rng.Next()).ToList();
		}
		/// <summary>
		/// Index 0 is the top of the deck. Removing it shifts the remaining cards forward. An empty
		/// deck throws, so callers must check Count or refill first.
		/// </summary>
		public static T DrawFromDeck<T>(List<T> deck)
		{
			if (deck.Count == 0) throw new Exception("Deck is empty");
			var Result = deck[0];
			deck.RemoveAt(0);
			return Result;
		}

        /// <summary>
        /// Discards join the cards still in the deck before one shuffle mixes them all. The deck
        /// reference is replaced with a new list, and the discard is left empty.
        /// </summary>
        public static void ReshuffleBohnus(Game game, IBDDMessageManager messageManager)
        {
			game.BohnusCardDeck.AddRange(game.BohnusCardDiscard);
			game.BohnusCardDiscard.Clear();
			game.BohnusCardDeck = game.BohnusCardDeck.OrderBy(a => game.Random.Next()).ToList();

			messageManager.DisplayReshuffleBohnus();
		}

        /// <summary>
        /// For every player, each bonus card in hand is tested against every player's field
        /// patterns, not only the owner's.
        /// </summary>
        public static void CheckBohnuses(Game game, IBDDMessageManager messageManager)
        {
            foreach (var Player in game.Players.Values)
            {
                // The hand is walked backwards so that removing a completed card does not skip the
                // card that moves into its slot.
                for (int i = Player.BohnusCardsHand.Count - 1; i >= 0; i--)
                {
                    var Card = Player.BohnusCardsHand[i];
                    var Completed = false;
                    foreach(var curplayer in game.Players.Values)
                    {
                        for (int j = 0; j < curplayer.FieldBitSequences.Count; j++)
                        {
                            int LeftShiftIndex = 0;
                            // LeftShiftIndex is declared per field because the out parameter is
                            // written on every call.
                            if (ContainsSubsequence(curplayer.FieldBitSequences[j], Card.BitSequence, Card.SequenceTotalLength, out LeftShiftIndex))
                            {
                                Player.CompletedBohnusCards.Add(Card);
                                Player.BohnusCardsHand.Remove(Card);
                                Completed = true;
                                Player.Stats.BohnusCompleted++;

                                // Completions for the current player are shown at once. Those of
                                // other players are queued in game.BohnusToDisplay with the same
                                // arguments, to be shown later.
                                if (game.CurrentPlayer == Player.Id)
                                {
                                    // i is the card's hand index before removal. The last argument
                                    // is where the matched cards start in the field, for example 6
                                    // cards minus pattern length 5 minus shift 0 gives index 1.
                                    messageManager.DisplayBohnusCardCompleted(Player.Id, i, Card, curplayer.Id, j, curplayer.Fields[j].Count - Card.SequenceTotalLength - LeftShiftIndex);
                                }
                                else
                                {
                                    game.BohnusToDisplay.Add(new BonhusToDisplayData(Player.Id, i, Card, curplayer.Id, j, curplayer.Fields[j].Count - Card.SequenceTotalLength - LeftShiftIndex));
                                }
                            }
                            // Breaking out of both loops awards a card at most once per call, even
                            // if several fields match it.
                            if (Completed) break;
                        }
                        if (Completed) break;
                    }
                }
            }
        }
        /// <summary>
        /// Only patterns ending at the newest card can match, since leftshiftindex stays 0. A field
        /// value smaller than the bonus value fails at once. Otherwise the low bonusTotalLength
        /// minus one bits are compared, so the bonus's top bit, which starts its oldest run, is not
        /// compared. Example: field 30 and bonus 30 with length 5 use mask 15, both give 14, and
        /// the result is true. A length above 7 indexes past the table and throws.
        /// </summary>
        public static bool ContainsSubsequence(uint fieldStream, uint bohnusStream, int bohnusTotalLength, out int leftshiftindex)
        {
            leftshiftindex = 0;
            if (fieldStream < bohnusStream) return false;

            /* n bit mask:
             * 0 : 0                => everything is a sub
             * 1 : 0                  *
             * 2 : 1                * Every item falls to a case
             * 3 : 3                *
             * 4 : 7                *
             * 5 : 15               *
             * 6 : 31               *
             * 7 : 63               *
             * 
             * n : 2^(n-1) - 1        
             * 
             * */

            // check if we have the same sequence leading towards the end, if yes, then bohnus has been fulfilled
            if ((fieldStream & LAST_N_MINUS_1_BITS[bohnusTotalLength]) == (bohnusStream & LAST_N_MINUS_1_BITS[bohnusTotalLength])) return true;
            return false;
        }
        /// <summary>
        /// Entry n masks the low n minus one bits, that is 2^(n-1) minus 1, and entries 0 and 1 are
        /// both 0.
        /// </summary>
        static readonly uint[] LAST_N_MINUS_1_BITS = { 0,0,1,3,7,15,31,63};
        /// <summary>
        /// Create the gift cards, one for each bean type
        /// </summary>
        public static List<GiftCard> CreateGiftCards()
        {
            // One gift card is made for each numeric enum value from 0 up to TYPEAMOUNT minus one,
            // each cast back to BeanType.
            var Result = new List<GiftCard>();
            // One gift card for each BeanType value below TYPEAMOUNT.
            for (int i = 0; i < (int)BeanType.TYPEAMOUNT; i++)
            {
                Result.Add(new GiftCard() { BeanType = (BeanType)i });
            }
            return Result;
        }
        /// <summary>
        /// Play a card on a field
        /// </summary>
        /// <param name="card"></param>
        public static void PlantCard(Player player, int fieldindex, BeanType card, IBDDMessageManager msgmngr)
        {
            // fieldindex must be valid for both Fields and FieldBitSequences, which are kept in
            // step.
            var Field = player.Fields[fieldindex];
            // On failure the method throws. Field.Last() in that message cannot fail, because an
            // empty field always passes CanPlantCard.
            if (CanPlantCard(Field, card))
            {
                // Every planted card shifts in one bit, so a uint keeps only the newest 32 cards.
                player.FieldBitSequences[fieldindex] <<= 1;
                // A 1 marks the first card of a new run, set when the field is empty or the type
                // changes. Planting A, A, B gives 1, then 10, then 101.
                if (Field.Count == 0 || Field.Last() != card) player.FieldBitSequences[fieldindex] |= 1;
                Field.Add(card);
                msgmngr.DisplayCardPlanted(player.Id, fieldindex, card);
            }
            else throw new Exception("Cant plant " + card + " on a field of " + Field.Last());
        }

		public static int EvaluateField(int fieldindex, Player player, Game game,IBDDMessageManager messageManager, bool onlycheck = false)
		{
			// Outside EndPhase an empty field is an error. In EndPhase it scores 0 with no state
			// change and no message.
			if (player.Fields[fieldindex].Count == 0)
			{
				if (game.GamePhase != GamePhase.EndPhase)
					throw new Exception("Can't evaluate an empty field.");
				else
					return 0;
			}

			// Outside EndPhase a one-card field may be harvested only when fields 0 to 2 each hold
			// exactly one card. The loop assumes the player has at least three fields.
			if (player.Fields[fieldindex].Count == 1 && game.GamePhase != GamePhase.EndPhase)
			{
				for (var i = 0; i < 3; i++)
				{
					if (player.Fields[i].Count != 1)
						throw new Exception("Cant harvest a field with only one card if there are other options");
				}
			}

			// A field can mix types because of the next-type rule, so the score uses the newest
			// card's type together with the total card count.
			var CardType = player.Fields[fieldindex].Last();
			var CardCount = player.Fields[fieldindex].Count;

			int Result = 0;
			var CardTemplate = game.BeanCardTemplates[(int)CardType];
			// The loop keeps the Value of the last threshold reached. Four RedBeans pass (2,1),
			// (3,2) and (4,3), then stop at (5,4), giving 3 coins; a single card scores 0.
			for (int i = 0; i < CardTemplate.Beanometer.Count; i++)
			{
				if (CardTemplate.Beanometer[i].Key > CardCount) break;
				Result = CardTemplate.Beanometer[i].Value; //the biggest number which is smaller than or equal to the cardcount
			}
            // A check-only call returns before any coins, stats, discards or messages change.
            if (onlycheck) return Result;

            player.Stats.GatheredCoins += Result;
			player.Stats.FieldsHarvested++;
			player.Coins += Result;
			// The first Result cards become coins and are not discarded, and the rest go to the
			// bean discard. Four RedBeans worth 3 send one card to the discard. Every shown Value
			// is at most its Key, so Result never exceeds the card count.
			game.BeanCardDiscard.AddRange(player.Fields[fieldindex].GetRange(Result, player.Fields[fieldindex].Count - Result));
			player.Fields[fieldindex].Clear();
			// Resetting the pattern makes the next planted card start a new run.
			player.FieldBitSequences[fieldindex] = 0;

			messageManager.DisplayFieldEvaluated(player.Id, fieldindex, Result);

			return Result;
		}
		/// <summary>
		/// card can be played on the field in either of the following situations:
		/// 1, field is empty
		/// 2, card to be played is the same as the one on the field
		/// 3, card to be played is +1 next card type to the one on the field
		/// 
		/// curruntly the schema has been determined in the sequence chart
		/// </summary>
		/// <param name="field"></param>
		/// <param name="card"></param>
		/// <returns></returns>
		public static bool CanPlantCard(List<BeanType> field, BeanType card)
		{
			//if the field is empty, we can put anything on it
			if (field.Count == 0) return true;
			//if the last card on the field is the same as our card, its also valid
			if (field.Last() == card) return true;
			//if the last card on the field+1 is the same as our card, its also valid
			if ((int)card - (int)field.Last() == 1) return true;
			// Any other type is refused, whether it is numerically lower than the last card or
			// more than one higher.
			return false;
		}
		#region CopperScore
		/// <summary>
		/// Each completed bonus counts its Value plus a flat 100, so cards worth 10 and 70 give
		/// 280, and no completed cards give 0.
		/// </summary>
		public static int GetCopperScore(Player player)
		{
			int Result = 0;
			foreach (var Bohnus in player.CompletedBohnusCards)
			{
				Result += Bohnus.Value + 100;
			}
			return Result;
		}
		#endregion
	}
}

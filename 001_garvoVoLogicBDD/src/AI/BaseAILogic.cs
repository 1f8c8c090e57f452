using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BDD.AI
{
	public static class BaseAILogic
	{

		#region Simple AI logic helper methods





		public static List<int> GetAllHandPlantingPhaseChoices(Game game, Guid playerId)
		{
			// Returns all possible field indexes that can be planted to.
			var choices = new List<int>();

			if (game.Players[playerId].Hand.Count == 0)
			{
				return choices;
			}

			// Only the front card of the hand may be planted.
			BeanType cardType = game.Players[playerId].Hand[0];

			for (int f = 0; f < 3; f++)
			{
				if (CardController.CanPlantCard(game.Players[playerId].Fields[f], cardType))
				{
					choices.Add(f);
				}
			}

			return choices;
		}

		public static List<int> GetAllGiftingPhaseChoices(Game game, Guid playerId)
		{
			// Returns all possible gift indexes that can be offered.
			var choices = new List<int>();

			// Lists the gift slots, one per bean type, not yet offered to anyone, and throws when
			// all of them are taken.
			for (int g = 0; g < (int)BeanType.TYPEAMOUNT; g++)
			{
				if (game.GiftCards[g].OfferReceiver == Guid.Empty)
				{
					choices.Add(g);
				}
			}

			if (choices.Count == 0)
			{
				throw new Exception("Returned no choices");
			}

			return choices;
		}

		public static List<KeyValuePair<int, int>> GetAllGiftPlantingPhaseChoices(Game game, Guid playerId)
		{
			// Returns all possible gift and field index pairs that can be planted.
			var choices = new List<KeyValuePair<int, int>>();

			for (int g = 0; g < game.GiftsToPlace[playerId].Count; g++)
			{
				// The discard option (gift, -1) goes only to the turn player while no gift has
				// been discarded yet, and covers the first gift only when FirstGiftDiscardable is
				// set.
				if (!game.DiscardedGift && playerId == game.TurnPlayer)
				{
					if (game.FirstGiftDiscardable || g > 0)
					{
						choices.Add(new KeyValuePair<int, int>(g, -1));
					}
				}

				BeanType cardType = game.GiftsToPlace[playerId][g];
				for (int f = 0; f < 3; f++)
				{
					if (CardController.CanPlantCard(game.Players[playerId].Fields[f], cardType))
					{
						choices.Add(new KeyValuePair<int, int>(g, f));
					}
				}
			}

			// Groups the pairs by the gift's bean type. List.Sort is not stable, so pairs of the
			// same type may come out in any order.
			choices.Sort((pair1, pair2) =>
							{
								return game.GiftsToPlace[playerId][pair1.Key].CompareTo(
									game.GiftsToPlace[playerId][pair2.Key]);
							});

			return choices;
		}

		public static List<bool> GetAllAcceptGiftChoices(Game game, Guid playerId, BeanType offeredType)
		{
			return new List<bool>() { true, false };
		}

		public static List<int> GetAllDiscardBohnusChoices(Game game, Guid playerId)
		{
			var choices = new List<int>();
			// -1 means discarding nothing and is always listed first.
			choices.Add(-1); // For when discarding nothing.
			for (int b = 0; b < game.Players[playerId].BohnusCardsHand.Count; b++)
			{
				choices.Add(b);
			}

			return choices;
		}

		public static List<int> GetAllEvaluationChoices(Game game, Guid playerId)
		{
			// Check if all choices evaluate empty fields.
			var choices = new List<int>();

			int numSingleCards = 0; // Not possible to form holes with this.

			// Any empty field makes the whole result empty. Fields with one card are offered only
			// when all three fields hold exactly one card.
			for (int f = 0; f < 3; f++)
			{
				if (game.Players[playerId].Fields[f].Count > 1)
				{
					choices.Add(f);
				}
				else if (game.Players[playerId].Fields[f].Count == 1)
				{
					numSingleCards++;
				}
				else
				{
					choices.Clear();
					return choices;
				}
			}

			// Check if cards were higher than needed length before forming a hole.
			if (numSingleCards == 3)
			{
				choices.Add(0);
				choices.Add(1);
				choices.Add(2);
			}

			return choices;
		}

		public static List<KeyValuePair<int, bool>> GetChooseExactCardToGiftChoices(Game game, Guid playerId, BeanType cardType)
		{
			// Cards can only be in hand or in the game's gift offerings.
			// Returns indexes paired with isPlayersCard boolean.
			var choices = new List<KeyValuePair<int, bool>>();

			if (playerId == game.TurnPlayer)
			{
				// If player is the one whose turn is it, cards could be in the game's gifts.
				for (int i = 0; i < game.Gifts.Count; i++)
				{
					if (game.Gifts[i] == cardType)
					{
						choices.Add(new KeyValuePair<int, bool>(i, false));
						break;
					}
				}
			}

			// Search in player's hand.
			for (int h = 0; h < game.Players[playerId].Hand.Count; h++)
			{
				if (game.Players[playerId].Hand[h] == cardType)
				{
					choices.Add(new KeyValuePair<int, bool>(h, true));
				}
			}

			return choices;
		}

		#endregion






		#region AI static utility methods

		/// <summary>
		/// Reads the pattern from its lowest bit upward, one card per bit, where a 1 bit means that
		/// card must be a higher bean type than the previous one. Returns -1 when that would step
		/// past the last type. nextCardHigher is left describing the last bit read.
		/// </summary>
		public static int cardsNeededToCompleteBohnus(
			uint bohnusStream, uint fieldStream,
			int bohnusLength, int fieldLength, BeanType lastBeanType, out bool nextCardHigher)
		{
			// An empty field can match nothing, so every card of the pattern is still needed.
			if (fieldLength == 0)
			{
				nextCardHigher = false;
				return bohnusLength;
			}
			else
			{
				int numCards = 1; // First field card sits on top.

				// Stops at the first card after which the rest of the pattern already appears in
				// the field's stream, or when the pattern runs out.
				while (bohnusLength > 0)
				{
					if ((bohnusStream & 1 /*gets ending bit*/) == 1 /*is 1?*/)
					{
						lastBeanType++; // Next higher type.
						if (lastBeanType == BeanType.TYPEAMOUNT)
						{
							nextCardHigher = false;
							return -1; // Not possible to meet criteria!
						}

						nextCardHigher = true;
					}
					else
					{
						nextCardHigher = false;
					}

					bohnusLength -= 1;
					bohnusStream = bohnusStream >> 1; // Shift right 1 bit to get next bit.

					int temp;
					if (bohnusLength == 0 || CardController.ContainsSubsequence(fieldStream, bohnusStream, bohnusLength, out temp))
					{
						return numCards;
					}

					numCards++;
				}
			}

			throw new Exception("Shouldn't have reached this point!");
		}

		#endregion
	}
}

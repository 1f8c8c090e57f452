/*
 * Plays every decision of the bean game by picking at random among the legal choices that
 * BaseAILogic lists for the current state, then sends the pick back through a Request method of
 * the message manager. Each Do method handles one IbddAI interaction and makes exactly one request
 * per call. All randomness comes from game.Random, so the picks follow that generator's sequence.
 * Outside the branches that check Count, the list is indexed directly; an empty list would make
 * Random.Next(0) return 0 and the indexer throw ArgumentOutOfRangeException.
 */
using System;
using garvoVo.Logic.BDD.Model;
using System.Collections.Generic;

namespace garvoVo.Logic.BDD.AI
{
   public class BDDTestAI : IbddAI
   {
      public void DoHandPlantingPhase(Game game, IBDDMessageManager messageManager, Guid playerId)
      {
          List<int> legalChoices = BaseAILogic.GetAllHandPlantingPhaseChoices(game, playerId);

          // If we've got a choice...
          if (legalChoices.Count > 0)
          {
              // Random.Next(n) returns 0 to n-1, so with three legal hand indices the pick is
              // legalChoices[0], [1] or [2] with equal chance.
              messageManager.RequestPlaceHandPlant(playerId, legalChoices[game.Random.Next(legalChoices.Count)]);
          }
          else
          {
              // Otherwise, if we only need one card, just end the turn.
              if (game.CardsPlanted == 1)
              {
                  // With no plantable card, the turn ends only when CardsPlanted is exactly 1; any
                  // other count goes to the else branch and evaluates a field.
                  messageManager.RequestEndTurn(playerId);
              }
              else
              {
                  // Otherwise, evaluate!
                  List<int> evaluationChoices = BaseAILogic.GetAllEvaluationChoices(game, playerId);
                  messageManager.RequestEvaluateField(playerId, evaluationChoices[game.Random.Next(evaluationChoices.Count)]);
              }
          }
      }

      public void DoGiftingPhase(Game game, IBDDMessageManager messageManager, Guid playerId)
      {
         List<int> legalChoices = BaseAILogic.GetAllGiftingPhaseChoices(game, playerId);
         // The chosen gifting option goes back through the generic integer reply.
         messageManager.RequestCompleteInteger(playerId, legalChoices[game.Random.Next(legalChoices.Count)]);
      }

      public void DoGiftPlantingPhase(Game game, IBDDMessageManager messageManager, Guid playerId)
      {
          List<KeyValuePair<int, int>> legalChoices = BaseAILogic.GetAllGiftPlantingPhaseChoices(game, playerId);
          if (legalChoices.Count > 0)
          {
              var choice = legalChoices[game.Random.Next(legalChoices.Count)];
              // Each choice is a pair of integers, sent as Key then Value in the two-integer
              // reply.
              messageManager.RequestCompleteInteger2(playerId, choice.Key, choice.Value);
          }
          else
          {
              List<int> evaluationChoices = BaseAILogic.GetAllEvaluationChoices(game, playerId);
              // When no gift card can be planted, a field is evaluated instead to free space;
              // the evaluation list must not be empty.
              messageManager.RequestEvaluateField(playerId, evaluationChoices[game.Random.Next(evaluationChoices.Count)]);
          }
      }

      public void DoAcceptGift(Game game, IBDDMessageManager messageManager, Guid playerId, BeanType offeredType)
      {
         List<bool> legalChoices = BaseAILogic.GetAllAcceptGiftChoices(game, playerId, offeredType);
         // When both true and false are listed, the AI accepts or refuses the offered type at
         // random.
         messageManager.RequestCompleteBoolean(playerId, legalChoices[game.Random.Next(legalChoices.Count)]);
      }

      public void DoDiscardBohnus(Game game, IBDDMessageManager messageManager, Guid playerId)
      {
         List<int> legalChoices = BaseAILogic.GetAllDiscardBohnusChoices(game, playerId);
         messageManager.RequestCompleteInteger(playerId, legalChoices[game.Random.Next(legalChoices.Count)]);
      }

      public void DoEndTurn(Game game, IBDDMessageManager messageManager, Guid playerId)
      {
         messageManager.RequestEndTurn(playerId);
      }

      public void DoChooseExactCardToGift(Game game, IBDDMessageManager messageManager, Guid playerId, BeanType cardType)
      {
         List<KeyValuePair<int, bool>> legalChoices = BaseAILogic.GetChooseExactCardToGiftChoices(game, playerId, cardType);
         var choice = legalChoices[game.Random.Next(legalChoices.Count)];
         // The integer and the flag of the chosen pair go back together in one reply.
         messageManager.RequestCompleteIntegerBoolean(playerId, choice.Key, choice.Value);
      }
   }
}

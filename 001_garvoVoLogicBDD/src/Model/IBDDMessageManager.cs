/*
 * Carries the game's traffic with players. Display methods announce what happened, and Interaction
 * methods ask a player for a decision. Request methods return that decision, as BDDTestAI does
 * with one Request per decision. The four RequestComplete replies carry an int, two ints, a bool,
 * or an int with a bool, matching the four ReplyType values. Every call names the player it
 * concerns by Guid, except the end-game, reshuffle and victory displays.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.BDD.Model
{
   public interface IBDDMessageManager : IMessageManagerBase
   {
      void DisplayCardsDrawn(Guid playerId, List<BeanType> newcards);

      void DisplayBohnusDiscarded(Guid playerId, BohnusCard bohnusCard);

      void DisplayBohnusDrawn(Guid playerId, List<BohnusCard> newcards);

      void DisplayFieldEvaluated(Guid playerId, int fieldindex, int score);

      void DisplayEndGame(Guid winnerId);

      void DisplayReshuffleBohnus();

      void DisplayCardPlanted(Guid playerId, int fieldIndex, BeanType cardType);

      void DisplayBohnusCardCompleted(Guid playerId, int bohnuscardIndex, BohnusCard bohnuscard, Guid fieldPlayerId, int fieldindex, int cardonfieldindex);

      void DisplayCardDiscarded(Guid playerId, BeanType cardType);

      void InteractionHandPlantingPhase(Guid playerId);

      void InteractionGiftingPhase(Guid playerId);

      void InteractionGiftPlantingPhase(Guid playerId, List<BeanType> cardsToPlace);

      void InteractionAcceptGift(Guid playerId, BeanType offeredType);

      void InteractionDiscardBohnus(Guid playerId);

      void InteractionEndTurn(Guid activeplayerId);

      void InteractionChooseExactCardToGift(Guid playerId, BeanType cardType);

      void RequestPlaceHandPlant(Guid playerId, int index);

      void RequestCompleteInteger(Guid playerId, int integer);

      void RequestCompleteInteger2(Guid playerId, int integer, int integer2);

      void RequestCompleteBoolean(Guid playerId, Boolean boolean);

      void RequestCompleteIntegerBoolean(Guid playerId, int integer, Boolean boolean);

      void RequestEndTurn(Guid playerId);

      void RequestEvaluateField(Guid playerId, int fieldIndex);

      void DisplayBluff(Guid playerId);

      void DisplayGiftedExactCard(Guid playerID, BeanType cardType, Boolean fromHand, int cardIndex);

      void DisplayVictory(List<Guid> scoreorder);

      void DisplayPlayerTurn(Guid playerID);
   }
}

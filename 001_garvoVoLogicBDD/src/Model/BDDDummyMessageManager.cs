/*
 * Implements IBDDMessageManager with an empty body in every method, so each display, interaction
 * and request call is accepted and then dropped. Nothing is stored, returned or forwarded, and no
 * call has a side effect. Passing this object wherever a message manager is required turns those
 * notifications into no-ops. Any member added to IBDDMessageManager needs a matching empty method
 * here, or the class no longer compiles.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.BDD.Model
{
    public class BDDDummyMessageManager : IBDDMessageManager
    {
        public void DisplayCardsDrawn(Guid playerId, List<BeanType> newcards)
        {
        }

        public void DisplayBohnusDiscarded(Guid playerId, BohnusCard bohnusCard)
        {
        }

        public void DisplayBohnusDrawn(Guid playerId, List<BohnusCard> newcards)
        {
        }

        public void DisplayFieldEvaluated(Guid playerId, int fieldindex, int score)
        {
        }

        public void DisplayEndGame(Guid winnerId)
        {
        }

        public void DisplayReshuffleBohnus()
        {
        }

        public void DisplayCardPlanted(Guid playerId, int fieldIndex, BeanType cardType)
        {
        }

        /// <summary>
        /// Takes the same values that BonhusToDisplayData holds: the completing player, the bohnus
        /// card's index and card, and the field owner, field index and card position on that field.
        /// All of them are ignored here.
        /// </summary>
        public void DisplayBohnusCardCompleted(Guid playerId, int bohnuscardIndex, BohnusCard bohnuscard, Guid fieldPlayerId, 
            int fieldindex, int cardonfieldindex)
        {
        }

        public void InteractionHandPlantingPhase(Guid playerId)
        {
        }

        public void InteractionGiftingPhase(Guid playerId)
        {
        }

        public void InteractionGiftPlantingPhase(Guid playerId, List<BeanType> cardsToPlace)
        {
        }

        public void InteractionAcceptGift(Guid playerId, BeanType offeredType)
        {
        }

        public void InteractionDiscardBohnus(Guid playerId)
        {
        }

        public void InteractionEndTurn(Guid activeplayerId)
        {
        }

        public void InteractionChooseExactCardToGift(Guid playerId, BeanType cardType)
        {
        }

        public void RequestPlaceHandPlant(Guid playerId, int index)
        {
        }

        /// <summary>
        /// The RequestComplete variants differ only in what they accept: one int, two ints, a bool,
        /// or an int with a bool. None of these values is kept.
        /// </summary>
        public void RequestCompleteInteger(Guid playerId, int integer)
        {

        }

        public void RequestCompleteInteger2(Guid playerId, int integer, int integer2)
        {

        }

        public void RequestCompleteBoolean(Guid playerId, bool boolean)
        {
        
        }

        public void RequestCompleteIntegerBoolean(Guid playerId, int integer, bool boolean)
        {
            
        }

        public void RequestEndTurn(Guid playerId)
        {
        }

        public void RequestEvaluateField(Guid playerId, int fieldIndex)
        {
        }

        public void DisplayBluff(Guid playerId)
        {
        }

        public void DisplayGiftedExactCard(Guid playerID, BeanType cardType, bool fromHand, int cardIndex)
        {
        }

        public void DisplayCardDiscarded(Guid playerId, BeanType cardType)
        {
        }

        public void DisplayVictory(List<Guid> scoreorder)
        {
        }

        public void DisplayPlayerTurn(Guid playerID)
        {
        }
    }
}

/*
 * Replays game messages against a Game by turning each one into a GameLogicController call.
 * HandleMessage hands the object to a TypeSwitch built once in the constructor. Each matched
 * message type is unpacked into a Request method, and every Request method passes the shared Game
 * field and this manager to the controller. Any Display or Interaction callback the controller
 * makes back on this manager lands on an empty method. Game must be assigned before HandleMessage
 * is called, because each forward reads it.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Messages.Messages;
using garvoVo.Logic.BDD.Model;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;

namespace garvoVo.Logic.BDD.Messages
{
    public class ReloadMessageManager : IBDDMessageManager
    {
        /// <summary>
        /// This field is public and set from outside. Every forwarded call reads it at call time,
        /// so replacing it sends later messages to the new game.
        /// </summary>
        public Game Game;
        readonly TypeSwitch ts;

        public ReloadMessageManager()
        {
            // Both RequestEndTurnMessage and NotifyEndTurnMessage end in RequestEndTurn, and
            // NotifyAiTakeOverMessage maps to RequestAITakeOver. The surrender case passes
            // SurrenderId rather than a player id.
            ts = new TypeSwitch()
                .Case<RequestPlaceHandPlantMessage>(step => RequestPlaceHandPlant(step.PlayerId, step.Index))
                .Case<RequestCompleteInteger2Message>(step => RequestCompleteInteger2(step.PlayerId, step.Integer, step.Integer2))
                .Case<RequestCompleteIntegerBooleanMessage>(step => RequestCompleteIntegerBoolean(step.PlayerId, step.Integer, step.Boolean))
                .Case<RequestCompleteIntegerMessage>(step => RequestCompleteInteger(step.PlayerId, step.Integer))
                .Case<RequestEvaluateFieldMessage>(step => RequestEvaluateField(step.PlayerId, step.FieldIndex))
                .Case<RequestCompleteBooleanMessage>(step => RequestCompleteBoolean(step.PlayerId, step.Boolean))
                .Case<RequestEndTurnMessage>(step => RequestEndTurn(step.PlayerId))
                .Case<NotifyAiTakeOverMessage>(step => RequestAITakeOver(step.PlayerId))
                .Case<NotifyEndTurnMessage>(step => RequestEndTurn(step.PlayerId))
                .Case<NotifySurrenderActionStreamMessage>(step => RequestSurrender(step.SurrenderId));
        }

        #region Display

        /// <summary>
        /// The display callbacks have empty bodies, so calls to any of them return at once with no
        /// effect.
        /// </summary>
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
        public void DisplayBluff(Guid playerId)
        {
        }

        public void DisplayReshuffleBohnus()
        {
        }
        public void DisplayGiftedExactCard(Guid playerID, BeanType cardType, bool fromHand, int cardIndex)
        {
        }

        public void DisplayCardPlanted(Guid playerId, int fieldIndex, BeanType cardType)
        {
        }

        public void DisplayBohnusCardCompleted(Guid playerId, int bohnuscardIndex, BohnusCard bohnuscard, Guid fieldPlayerId, int fieldindex, int cardonfieldindex)
        {
        }

        #endregion

        #region Interaction

        /// <summary>
        /// The interaction callbacks are also empty, so this manager asks for no input. The next
        /// action comes only from the next message passed to HandleMessage.
        /// </summary>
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

        public void InteractionChooseExactCardToGift(Guid playerId,BeanType cardType)
        {
        }

        #endregion

        /// <summary>
        /// This method is private and is reached only through the surrender case in the type
        /// switch. It passes the id from the message straight to GameLogicController.Surrender.
        /// </summary>
        void RequestSurrender(Guid stepSurrenderId)
        {
            GameLogicController.Surrender(Game, stepSurrenderId, this);
        }

        /// <summary>
        /// Forwards to GameLogicController.RequestPlantCard, with the hand index moved to the last
        /// argument after the game, the player and this manager.
        /// </summary>
        public void RequestPlaceHandPlant(Guid playerId, int index)
        {
            GameLogicController.RequestPlantCard(Game, playerId, this, index);
        }

        public void RequestCompleteInteger(Guid playerId, int integer)
        {
            GameLogicController.RequestCompleteInteger(Game, playerId, this, integer);
        }

        /// <summary>
        /// The two integers keep their order, matching the message's Integer and Integer2.
        /// </summary>
        public void RequestCompleteInteger2(Guid playerId, int integer,int integer2)
        {
            GameLogicController.RequestCompleteInteger2(Game, playerId, this,integer,integer2);
        }

        public void RequestCompleteBoolean(Guid playerId, bool boolean)
        {
            GameLogicController.RequestCompleteBoolean(Game, playerId, this, boolean);
        }    
                
        public void RequestCompleteIntegerBoolean(Guid playerId, int integer, bool boolean)
        {
            GameLogicController.RequestCompleteIntegerBoolean(Game, playerId, this, integer,boolean);
        }

        public void RequestEndTurn(Guid playerId)
        {
            GameLogicController.RequestEndTurn(Game, playerId, this);
        }

        public void RequestEvaluateField(Guid playerId, int fieldIndex)
        {
            GameLogicController.RequestEvaluateField(Game, playerId, this, fieldIndex);
        }

        public void RequestAITakeOver(Guid playerId)
        {
            GameLogicController.AiTakeOver(Game, playerId, this);
        }

        /// <summary>
        /// The object is matched by its runtime type against the cases registered in the
        /// constructor, and the matching case's handler runs.
        /// </summary>
        public void HandleMessage(object concreteStreamMessage)
        {
            ts.Switch(concreteStreamMessage);
        }

        /// <summary>
        /// These are more interface display callbacks, and they are also empty.
        /// </summary>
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

/*
 * Feeds incoming stream messages into the game logic. HandleMessage passes each message to a
 * TypeSwitch built in the constructor, which matches the message's runtime type to one of the
 * Request methods. Each Request method forwards the player id and arguments to
 * GameLogicController, together with the shared Game and this manager. When the controller calls
 * back through the Display and Interaction methods, nothing happens, because those methods have
 * empty bodies.
 */
using System.Collections.Generic;
using Assets._GarvoVoSharedScripts.MessageManagerNamespace;
using garvoVo.BaseLogic;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Messages.Messages;
using garvoVo.Logic.BDD.Model;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;
using System;
using System.Linq;

namespace Assets.Scripts
{
    /// <summary>
    /// Game, used by every request, comes from ReloadMessageManagerBase&lt;Game&gt;; implementing
    /// IBDDMessageManager lets this object be passed to GameLogicController as the callback target.
    /// </summary>
    public class ReloadMessageManager : ReloadMessageManagerBase<Game>, IBDDMessageManager
    {
        /// <summary>
        /// Built once in the constructor and readonly, so the set of handled message types is fixed
        /// for the lifetime of the manager.
        /// </summary>
        private readonly garvoVo.BaseLogic.Tools.TypeSwitch ts;
        private readonly bool consoleentries;

        public ReloadMessageManager(bool console)
        {
            consoleentries = console;
            // The lambdas read Game when a message is handled, not when the switch is built. Both
            // RequestEndTurnMessage and NotifyEndTurnMessage lead to RequestEndTurn. For a
            // timeout, WinnerId is looked up in PlayerGuidsSorted to get the winner's guid, and
            // the first player key that differs from it is made to surrender; with players A and B
            // and the winner resolving to A, B surrenders.
            ts = new garvoVo.BaseLogic.Tools.TypeSwitch()
                .Case((RequestPlaceHandPlantMessage step) => RequestPlaceHandPlant(step.PlayerId, step.Index))
                .Case((RequestCompleteInteger2Message step) =>
                      RequestCompleteInteger2(step.PlayerId, step.Integer, step.Integer2))
                .Case((RequestCompleteIntegerBooleanMessage step) => RequestCompleteIntegerBoolean(step.PlayerId, step.Integer, step.Boolean))
                .Case((RequestCompleteIntegerMessage step) => RequestCompleteInteger(step.PlayerId, step.Integer))
                .Case((RequestEvaluateFieldMessage step) => RequestEvaluateField(step.PlayerId, step.FieldIndex))
                .Case((RequestCompleteBooleanMessage step) => RequestCompleteBoolean(step.PlayerId, step.Boolean))
                .Case((RequestEndTurnMessage step) => RequestEndTurn(step.PlayerId))
                .Case((NotifyEndTurnMessage step) => RequestEndTurn(step.PlayerId))
                .Case((NotifySurrenderActionStreamMessage step) => RequestSurrender(step.SurrenderId))
                .Case((NotifyEndGameBecauseOfTimeOutStreamMessage step) => RequestSurrender(Game.Players.Keys.First(guid => guid != Game.PlayerGuidsSorted[step.WinnerId])))
                ;
        }

        /// <summary>
        /// Dispatch depends only on the message's type; which handler runs is decided by the cases
        /// registered in the constructor.
        /// </summary>
        public override void HandleMessage(object concreteStreamMessage)
        {
            ts.Switch(concreteStreamMessage);
        }

        /// <summary>
        /// The id given is the player who gives up, not the winner.
        /// </summary>
        private void RequestSurrender(Guid stepSurrenderId)
        {
            GameLogicController.Surrender(Game, stepSurrenderId, this);
        }

        /// <summary>
        /// The hand index is forwarded unchanged to GameLogicController.RequestPlantCard.
        /// </summary>
        public void RequestPlaceHandPlant(Guid playerId, int index)
        {
            GameLogicController.RequestPlantCard(Game, playerId, this, index);
        }

        /// <summary>
        /// The Complete methods differ only in the values they carry (one integer, two integers, a
        /// boolean, or an integer with a boolean), each forwarded as is.
        /// </summary>
        public void RequestCompleteInteger(Guid playerId, int integer)
        {
            GameLogicController.RequestCompleteInteger(Game, playerId, this, integer);
        }

        public void RequestCompleteInteger2(Guid playerId, int integer, int integer2)
        {
            GameLogicController.RequestCompleteInteger2(Game, playerId, this, integer, integer2);
        }

        public void RequestCompleteBoolean(Guid playerId, bool boolean)
        {
            GameLogicController.RequestCompleteBoolean(Game, playerId, this, boolean);
        }

        public void RequestCompleteIntegerBoolean(Guid playerId, int integer, bool boolean)
        {
            GameLogicController.RequestCompleteIntegerBoolean(Game, playerId, this, integer, boolean);
        }

        public void RequestEndTurn(Guid playerId)
        {
            GameLogicController.RequestEndTurn(Game, playerId, this);
        }

        public void RequestEvaluateField(Guid playerId, int fieldIndex)
        {
            GameLogicController.RequestEvaluateField(Game, playerId, this, fieldIndex);
        }

        /// <summary>
        /// The display callbacks the controller may invoke on this manager have no body, so results
        /// of forwarded requests produce no output here.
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

        public void DisplayReshuffleBohnus()
        {
        }

        public void DisplayCardPlanted(Guid playerId, int fieldIndex, BeanType cardType)
        {
        }

        public void DisplayBohnusCardCompleted(Guid playerId, int bohnuscardIndex, BohnusCard bohnuscard, Guid fieldPlayerId, int fieldindex, int cardonfieldindex)
        {
        }

        /// <summary>
        /// The interaction prompts are empty as well, so no player input is requested from this
        /// manager.
        /// </summary>
        public void InteractionHandPlantingPhase(Guid playerId)
        {
        }

        public void InteractionGiftingPhase(Guid playerId)
        {
        }

        public void InteractionGiftPlantingPhase(Guid playerId,List<BeanType> cardsToPlace)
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

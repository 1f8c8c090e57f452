/*
 * Shows a Bohnus card being completed. It disables harvest dragging, then animates the card from
 * the player's Bohnus hand against the field card that triggered it. It then completes the card in
 * BohnusCardManager, re-checks the harvest state and resolves. The constructor stores the player,
 * the card's index in the Bohnus hand, the card itself, and the owner, field index and position of
 * the triggering field card. All of these are passed on unchanged. Each step starts only when the
 * previous promise is done, so the completion never runs before its animation has finished.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;


namespace Assets.Scripts.Commands.Display
{
    public class DisplayBohnusCardCompletedCommand : ICommand
    {
        private readonly Guid playerId;
        private readonly int bohnusCardIndex;
        private readonly BohnusCard bohnusCard;
        private readonly Guid triggerPlayerId;
        private readonly int triggerField;
        private readonly int triggerIndex;

        /// <summary>
        /// The last three arguments locate the field card that triggered completion: its owner, its
        /// field and its index on that field.
        /// </summary>
        public DisplayBohnusCardCompletedCommand(Guid pId, int bohnuscardIndex, BohnusCard bohnuscard, Guid fieldPlayerId, int fieldindex, int cardonfieldindex)
        {
            playerId = pId;
            bohnusCardIndex = bohnuscardIndex;
            bohnusCard = bohnuscard;

            triggerPlayerId = fieldPlayerId;
            triggerField = fieldindex;
            triggerIndex = cardonfieldindex;
        }

        #region ICommand Members

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();

            // Harvest dragging is switched off before the animation starts, and this command never
            // switches it back on.
            HarvestDragManager.Instance.Interactable = false;
            BohnusCardManager.Instance.AnimateBohnusCard(playerId, bohnusCardIndex, bohnusCard, triggerPlayerId, triggerField, triggerIndex).Done(delegate
                                                                                                                                                      {
                                                                                                                                                          BohnusCardManager.Instance.CompleteBohnusCard(playerId, bohnusCard).Done(delegate
                                                                                                                                                                                                                                       {
                                                                                                                                                                                                                                           // The harvest check runs only after
                                                                                                                                                                                                                                           // CompleteBohnusCard is done, so it sees the card as
                                                                                                                                                                                                                                           // completed.
                                                                                                                                                                                                                                           MainGameScreenManager.Instance.CheckHarvest();
                                                                                                                                                                                                                                           deferred.Resolve();
                                                                                                                                                                                                                                       });
                                                                                                                      });

            return deferred.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        #endregion
    }
}

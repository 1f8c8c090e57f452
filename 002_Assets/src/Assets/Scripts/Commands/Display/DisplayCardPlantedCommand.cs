/*
 * Shows a bean card being planted in a field. For a local player the hand is simply redrawn. For a
 * remote player the card is animated either from the hand into the remote field or from the gifts
 * area, depending on the game phase, and the hand is redrawn once that finishes. In any other
 * phase nothing is shown and the promise resolves at once, so the command chain never waits on it.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayCardPlantedCommand : ICommand
    {
        private Guid playerId;
        private int fieldIndex;
        private BeanType cardType;

        public DisplayCardPlantedCommand(Guid playerId, int fieldIndex, BeanType cardType)
        {
            this.playerId = playerId;
            this.fieldIndex = fieldIndex;
            this.cardType = cardType;
        }

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            var gameData = GameHolder.Instance.GetCurrentGameData();

            if (gameData.LocalPlayers.Contains(playerId))
            {
                // A local card needs no animation here: the hand is redrawn synchronously and the
                // promise resolves immediately.
                global::_GarvoVoLibs.Db.Log("Place local card");
                MainGameScreenManager.Instance.UpdateHand();
                deferred.Resolve();
            }
            else if (gameData.Data.GamePhase == GamePhase.HandPlantingPhase)
            {
                global::_GarvoVoLibs.Db.Log("Place card from Hand");
                // This command treats index 1 of PlantingFieldManagers as the remote player's
                // field; index 0 is never touched here.
                var remotePlayerField = MainGameScreenManager.Instance.PlantingFieldManagers[1];
                remotePlayerField.AddRemoteCardToField(cardType, fieldIndex).Done(delegate
                                                                                  {
                                                                                      MainGameScreenManager.Instance.UpdateHand();
                                                                                      deferred.Resolve();
                                                                                  });
            }
            else if (gameData.Data.GamePhase == GamePhase.GiftPlantingPhase)
            {
                global::_GarvoVoLibs.Db.Log("Place card from Gifts");
                // During gift planting the player id is passed as well, so GiftsToPlaceManager
                // knows whose gift is placed in fieldIndex.
                GiftsToPlaceManager.Instance.AddGiftToField(cardType, fieldIndex, playerId).Done(delegate
                                                                                                 {
                                                                                                     MainGameScreenManager.Instance.UpdateHand();
                                                                                                     deferred.Resolve();
                                                                                                 });
            }
            else
            {
                // Resolving here keeps the command chain moving in any phase other than hand or
                // gift planting.
                deferred.Resolve();
            }

            return deferred.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}

/*
 * Shows a bean card being discarded. For a local player only the HUD is updated. For a remote
 * player the card is animated as a gift into the discard by GiftsToPlaceManager, and the promise
 * resolves after that animation.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayCardDiscardedCommand : ICommand
    {
        private readonly Guid playerId;
        private readonly BeanType cardType;

        public DisplayCardDiscardedCommand(Guid playerid, BeanType cardType)
        {
            playerId = playerid;
            this.cardType = cardType;
        }

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            var gameData = GameHolder.Instance.GetCurrentGameData();

            if (gameData.LocalPlayers.Contains(playerId))
            {
                MainGameScreenManager.Instance.UpdateHUDInfos().Done(() => deferred.Resolve());
            }
            else
            {
                global::_GarvoVoLibs.Db.Log("Place card into Discard");
                // The player id is passed along so the gift manager knows whose card goes to the
                // discard; the promise waits for that animation.
                GiftsToPlaceManager.Instance.AddGiftToDiscard(cardType, playerId).Done(() => deferred.Resolve());
            }

            return deferred.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}

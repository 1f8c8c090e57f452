/*
 * Updates the screen after a player discards a Bohnus card. The Bohnus hand is repainted only when
 * that player is local and is also the current player. The HUD is updated in every case.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayBohnusDiscardedCommand : ICommand
    {
        private readonly Guid playerId;
        private readonly BohnusCard bohnusCard;

        public DisplayBohnusDiscardedCommand(Guid pId, BohnusCard bohnuscard)
        {
            playerId = pId;
            bohnusCard = bohnuscard;
        }

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            var gameData = GameHolder.Instance.GetCurrentGameData();

            if (gameData.LocalPlayers.Contains(playerId) && gameData.Data.CurrentPlayer == playerId)
            {
                //Repaint 
                CardSlotsManager.Instance.RefreshBohnus(gameData.Data.Players[playerId]);
            }
            // The promise resolves only once the HUD update finishes, whether or not the hand was
            // repainted.
            MainGameScreenManager.Instance.UpdateHUDInfos().Done(() => deferred.Resolve());

            return deferred.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}

/*
 * Plays the game-over screen for the winner, then refreshes the HUD. The command's promise
 * resolves at the end of that chain, so the caller waits for both.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayEndGameCommand : ICommand
    {
        /// <summary>
        /// Winner id, passed as is to GameOverScreen.GameOver.
        /// </summary>
        private Guid winnerId;

        public DisplayEndGameCommand(Guid pId)
        {
            this.winnerId = pId;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            GameOverScreen.Instance.GameOver(winnerId).Done(() =>
            {
                MainGameScreenManager.Instance.UpdateHUDInfos()
                    .Done(() => { def.Resolve(); });
            });
            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}

/*
 * Forwards a player's end-of-turn request to GameLogicController on the current game's data,
 * passing MessageManager.Instance along, and resolves at once.
 */
using System;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayEndTurnCommand : ICommand
    {
        private Guid playerId;

        public DisplayEndTurnCommand(Guid pId)
        {
            this.playerId = pId;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            GameLogicController.RequestEndTurn(
                GameHolderBase<Game, Player, Statistics>
                    .Instance.GetCurrentGameData().Data,
                this.playerId,
                MessageManager.Instance);
            // The deferred is resolved synchronously right after the request returns, so callers
            // do not wait for any display the request may cause.
            def.Resolve();
            return def;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}

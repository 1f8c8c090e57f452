/*
 * Animates the harvest of one player's field with its score. The command's promise resolves when
 * MainGameScreenManager.HarvestField completes.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayFieldEvaluatedCommand : ICommand
    {
        private Guid playerId;
        private int fieldIndex;
        /// <summary>
        /// Field index and score are handed to HarvestField unchanged, together with the player id.
        /// </summary>
        private int score;

        public DisplayFieldEvaluatedCommand(
            Guid playerid, int fieldindex, int score)
        {
            this.playerId = playerid;
            this.fieldIndex = fieldindex;
            this.score = score;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            // Harvest dragging is switched off before the animation begins, and this command
            // leaves it off after resolving.
            HarvestDragManager.Instance.Interactable = false;
            MainGameScreenManager.Instance.HarvestField(
                this.playerId, this.fieldIndex, this.score).Done(() =>
            {
                def.Resolve();
            });

            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}

/*
 * Shows newly drawn Bohnus cards. For a local player whose turn it is, or the only local player,
 * the cards are dealt into the Bohnus slot before the HUD is updated. In every other case only the
 * HUD is updated.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayBohnusDrawnCommand : ICommand
    {
        private readonly Guid playerId;
        private readonly List<BohnusCard> newCards;

        public DisplayBohnusDrawnCommand(Guid pId, List<BohnusCard> newcards)
        {
            playerId = pId;
            newCards = newcards;
        }

        public Promise<Exception> Execute()
        {
            var data = GameHolder.Instance.GetCurrentGameData();
            var deferred = new Deferred<Exception>();

            //Display only for local Player
            if (data.LocalPlayers.Contains(playerId))
            {
                // With two local players on one screen, the cards are not dealt when the drawing
                // player is not the current one; only the HUD changes.
                if (data.LocalPlayers.Count > 1 && playerId != data.Data.CurrentPlayer)
                {
                    MainGameScreenManager.Instance.UpdateHUDInfos().Done(() => deferred.Resolve());
                }
                else
                {
                    // Speed 2 doubles the gap between cards in DrawBohnusCards, so each card
                    // starts one full GUIMovementDuration after the previous one instead of half
                    // of one. The HUD update waits for the whole deal.
                    CardSlotsManager.Instance.DrawBohnusCards(newCards, 2).Done(delegate
                                                                                {
                                                                                    MainGameScreenManager.Instance.UpdateHUDInfos().Done(() => deferred.Resolve());
                                                                                });
                }
            }
            else
            {
                MainGameScreenManager.Instance.UpdateHUDInfos().Done(() => deferred.Resolve());
            }

            return deferred.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}

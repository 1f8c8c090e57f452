/*
 * Shows one player's drawn bean cards and then refreshes the HUD. The returned promise resolves
 * only when that chain ends. Only a player in the current game's LocalPlayers gets the card-slot
 * animation; for anyone else, just the HUD is updated.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayCardsDrawnCommand : ICommand
    {
        private Guid playerId;
        private List<BeanType> newCards;

        public DisplayCardsDrawnCommand(Guid pId, List<BeanType> newcards)
        {
            this.playerId = pId;
            this.newCards = newcards;
        }

        public Promise<Exception> Execute()
        {
            var data =
                GameHolderBase<Game, Player, Statistics>
                .Instance
                .GetCurrentGameData();
            Deferred<Exception> def = new Deferred<Exception>();
            // For a local player, the HUD refresh starts only inside DrawCards' Done callback, so
            // the two run one after the other. The 2f argument is passed to DrawCards unchanged.
            if (data.LocalPlayers.Contains(this.playerId))
            {
                CardSlotsManager.Instance.DrawCards(this.newCards, 2f).Done(() =>
                {
                    MainGameScreenManager.Instance.UpdateHUDInfos()
                        .Done(() => { def.Resolve(); });
                });
            }
            else
            {
                MainGameScreenManager.Instance.UpdateHUDInfos()
                    .Done(() => { def.Resolve(); });
            }

            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}

/*
 * Completes a gift of one exact card. The pending gift is always accepted in GiftPanelManager
 * first. Then, depending on who the player is, either the gifted card is animated into the gift
 * panel or only the HUD is refreshed. The promise resolves when whichever of those two finishes.
 */
using System;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.AI;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayGiftedExactCardCommand : ICommand
    {
        private Guid playerId;
        private BeanType cardType;
        /// <summary>
        /// fromHand and cardIndex are used only as arguments to GiftPanelManager.GetGiftCard, along
        /// with cardType.
        /// </summary>
        bool fromHand;
        int cardIndex;

        public DisplayGiftedExactCardCommand(
            Guid playerId, BeanType cardType, bool fromHand, int cardIndex)
        {
            this.playerId = playerId;
            this.cardType = cardType;
            this.fromHand = fromHand;
            this.cardIndex = cardIndex;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            GiftPanelManager.Instance.AcceptGift();

            var data =
            GameHolderBase<Game, Player, Statistics>.Instance
            .GetCurrentGameData();

            // Because && binds tighter than ||, this reads as three alternatives: an AI player in
            // a local game, a local player while AlwaysAI is on, or a player not in LocalPlayers.
            // Only a local player who is not an AI of a local game, with AlwaysAI off, takes the
            // HUD-only branch.
            if (data.IsLocal && data.AiPlayers.Contains(this.playerId) ||
                (AIHolderBase<IAIObject<IbddAI, Game>, IbddAI, Game>.Instance
                    .AlwaysAI && data.LocalPlayers.Contains(this.playerId))
                    || (!data.LocalPlayers.Contains(this.playerId)))
            {
                GiftPanelManager.Instance.AddGift(
                    this.playerId, this.cardType,
                    GiftPanelManager.Instance.GetGiftCard(
                        this.fromHand, this.cardIndex, this.cardType))
                    .Done(() =>
                {
                    def.Resolve();
                });
            }
            else
            {
                MainGameScreenManager.Instance.UpdateHUDInfos().Done(() =>
                {
                    def.Resolve();
                });
            }

            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}

/*
 * Runs the step in which a player picks the exact card to give. On reload, the choose-gift panel
 * is restored first. A player under AI control then decides at once. Every player, AI or not, then
 * goes through the same display chain: HUD update, gift panel hidden, then the gift selection
 * phase for cardType. Only after that chain is the promise resolved.
 */
using System;

using Promises;

using UnityEngine;

using garvoVo.BaseLogic;
using garvoVo.Logic.BDD.Model;
using garvoVo.Logic.BDD.AI;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Display
{
	public class InteractionChooseExactCardToGiftCommand : ICommand
	{
        private Guid playerId;
        private BeanType cardType;
        private bool reload;

        public InteractionChooseExactCardToGiftCommand(Guid playerId, BeanType cardType, bool reload)
        {
            this.playerId = playerId;
            this.cardType = cardType;
            this.reload = reload;
        }

		public Promise<Exception> Execute()
		{
            Deferred<Exception> def = new Deferred<Exception>();

            if (this.reload)
            {
                Debug.Log("RELOAD!");
                GiftPanelManager.Instance.ReloadChooseGift(playerId);
            }

            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            if ((gameData.IsLocal && gameData.AiPlayers.Contains(this.playerId)) || (AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(this.playerId)))
            {
                int index = gameData.Data.PlayerGuidsSorted.IndexOf(this.playerId);
                // The AI call runs synchronously, before any of the display steps below start.
                AIHolder.Instance.SelectedAI(index, GameHolder.Instance.GetCurrentGameData().Data).AI.DoChooseExactCardToGift(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.playerId, this.cardType);
            }

            // Each step starts only in the Done of the step before it, so the order is fixed. A
            // step whose promise never completes leaves this command pending.
            MainGameScreenManager.Instance.UpdateHUDInfos().Done(delegate()
            {
                GiftPanelManager.Instance.Show(false).Done(delegate ()
                {
                    GiftPanelManager.Instance.SelectGiftPhase(this.playerId, cardType).Done(
                        delegate ()
                        {
                            def.Resolve();
                        });
                });
            });
            return def.Promise();
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}

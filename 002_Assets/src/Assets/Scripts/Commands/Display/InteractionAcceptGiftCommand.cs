/*
 * Handles one player's answer to an offered gift, choosing a path by who controls that player.
 * When the game is local and the player is in AiPlayers, or AlwaysAI is on and the player is
 * local, the selected AI answers at once, or the tutorial script answers. A local human gets the
 * gift panel in receiving mode, and the promise waits on that panel. Any other player sees the
 * panel hidden and the end turn button turned off.
 */
using System;

using Promises;

using UnityEngine;

using garvoVo.BaseLogic;
using garvoVo.Logic.BDD.Model;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.AI;

namespace Assets.Scripts.Commands.Display
{
    public class InteractionAcceptGiftCommand : ICommand
    {
        private Guid playerId;
        /// <summary>
        /// Only the AI path reads this. The local human path shows the panel without it.
        /// </summary>
        private BeanType offeredType;
        /// <summary>
        /// On reload this command only logs; it rebuilds no display state.
        /// </summary>
        private bool reload;

        public InteractionAcceptGiftCommand(Guid playerid, BeanType offeredtype, bool reload)
        {
            this.playerId = playerid;
            this.offeredType = offeredtype;
            this.reload = reload;
        }

        public Promise<Exception> Execute()
        {
			if (this.reload)
			{
				Debug.Log("RELOAD!");
			}
            Deferred<Exception> def = new Deferred<Exception>();
            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            MainGameScreenManager.Instance.UpdateHUDInfos();
            if ((gameData.IsLocal && gameData.AiPlayers.Contains(this.playerId)) || (AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(this.playerId)))
            {
                // In the tutorial the AI gives scripted answers. Step 19 declines and offers the chili
                // bean; step 22 accepts. Any other step resolves without acting.
                if (MainGameScreenManager.Instance.InTutorial)
                {
                    if (MainGameScreenManager.Instance.TutorialStep == 19)
                    {
                        MessageManager.Instance.RequestCompleteBoolean(playerId, false);
                        MessageManager.Instance.RequestCompleteInteger(playerId, (int)BeanType.ChiliBean);
                        MessageManager.Instance.RequestEndTurn(playerId);
                    }

                    if (MainGameScreenManager.Instance.TutorialStep == 22)
                    {
                        MessageManager.Instance.RequestCompleteBoolean(playerId, true);
                        MessageManager.Instance.RequestEndTurn(playerId);
                    }

                    def.Resolve();
                    return def.Promise();
                }

                // This index must match the one InitAIs in DisplayStartGameCommand passed to
                // InitAI, which also comes from PlayerGuidsSorted.IndexOf.
                int playerIndex = gameData.Data.PlayerGuidsSorted.IndexOf(this.playerId);
                AIHolder.Instance.SelectedAI(playerIndex, GameHolder.Instance.GetCurrentGameData().Data).AI.DoAcceptGift(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.playerId, offeredType);
                def.Resolve();
            }
            else if (gameData.LocalPlayers.Contains(this.playerId))
            {
                GiftPanelManager.Instance.GiftPanelMode = GiftPanelMode.Receiving;
                // The promise stays pending until Show's promise completes, so anything waiting on
                // this command also waits on the panel. The end turn button hears of the
                // acceptance just before the resolve.
                GiftPanelManager.Instance.Show(true).Done(() => { EndTurnButton.Instance.GiftAccepted(); def.Resolve(); });
                // This snapshot is a new Game built from the current data. It is stored right
                // after Show is called, before Show's promise completes.
                MainGameScreenManager.Instance.LastStadium = new Game(gameData.Data);
            }
            else
            {
                GiftPanelManager.Instance.Show(false);
                EndTurnButton.Instance.Deactivate();
                def.Resolve();
            }

            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}

/*
 * Runs the discard-Bohnus step for one player. A snapshot of the game goes into LastStadium before
 * any routing. A player under AI control acts through DoDiscardBohnus, and the promise resolves at
 * once. A local human gets the Bohnus cards added by GiftsToPlaceManager, and the promise waits
 * for that. Any other player resolves with no display change.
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
	public class InteractionDiscardBohnusCommand : ICommand
	{
        private Guid playerId;

        public InteractionDiscardBohnusCommand(Guid pId)
        {
            this.playerId = pId;
        }

		public Promise<Exception> Execute()
		{
            Deferred<Exception> def = new Deferred<Exception>();
            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            MainGameScreenManager.Instance.UpdateHUDInfos();
            // Unlike the gift commands, this command takes the snapshot before the branch, so it
            // is replaced for AI and remote players too.
            MainGameScreenManager.Instance.LastStadium = new Game(gameData.Data);
            MainGameScreenManager.Instance.LastStadium.Copy = false;

            if ((gameData.IsLocal && gameData.AiPlayers.Contains(this.playerId)) || (AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(this.playerId)))
            {
                int index = gameData.Data.PlayerGuidsSorted.IndexOf(this.playerId);
                AIHolder.Instance.SelectedAI(index, GameHolder.Instance.GetCurrentGameData().Data).AI.DoDiscardBohnus(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.playerId);
                def.Resolve();
            }
            else if (gameData.LocalPlayers.Contains(this.playerId))
            {
                GiftsToPlaceManager.Instance.AddBohnusCards().Done(delegate ()
                {
                    def.Resolve();
                });
            }
            else
            {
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

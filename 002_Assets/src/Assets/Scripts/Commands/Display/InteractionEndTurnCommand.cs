/*
 * Runs the end-of-turn step for one player. A player under AI control ends its turn through
 * DoEndTurn, except in the tutorial, where the command resolves without acting. A local human gets
 * the gift cards hidden, the HUD updated and, unless an end-turn request is pending, the end turn
 * button turned on. Every path resolves the promise before returning, with no wait on any display
 * promise.
 */
using System;

using Promises;

using UnityEngine;

using garvoVo.BaseLogic;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Display
{
	public class InteractionEndTurnCommand : ICommand
	{
        private Guid playerId;

        public InteractionEndTurnCommand(Guid pId)
        {
            this.playerId = pId;
        }

		public Promise<Exception> Execute()
		{
            Deferred<Exception> def = new Deferred<Exception>();
            GameData<garvoVo.Logic.BDD.Model.Game, garvoVo.Logic.BDD.Model.Player, garvoVo.Logic.BDD.Model.Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            if ((gameData.IsLocal && gameData.AiPlayers.Contains(this.playerId)) || (AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(this.playerId)))
            {
                // No AI move is made here in the tutorial. In InteractionAcceptGiftCommand, the
                // scripted steps 19 and 22 call RequestEndTurn themselves.
                if (MainGameScreenManager.Instance.InTutorial)
                {
                    def.Resolve();
                    return def.Promise();
                }
                int index = gameData.Data.PlayerGuidsSorted.IndexOf(this.playerId);
                AIHolder.Instance.SelectedAI(index, GameHolder.Instance.GetCurrentGameData().Data).AI.DoEndTurn(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.playerId);
                def.Resolve();
            }
            else
            {
                // A player who is neither under AI control nor local only resolves, and the button
                // state is left as it is.
                if (gameData.LocalPlayers.Contains(this.playerId))
                {
                    GiftsToPlaceManager.Instance.Hide();
                    MainGameScreenManager.Instance.UpdateHUDInfos();
                    global::_GarvoVoLibs.Db.Log("xxxxxxxxx End Turn", null);
                    // A called bluff asks for an end of turn that the click calling it has already
                    // sent: the button stays off while that request waits.
                    if (!MessageManager.Instance.Waits<RequestEndTurnCommand>() && !MessageManager.Instance.Waits<DisplayEndTurnCommand>())
                    {
                        EndTurnButton.Instance.Activate();
                    }
                }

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

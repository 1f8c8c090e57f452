/*
 * Starts one player's hand-planting phase and returns a promise that resolves once the phase has
 * been handed off. When the player is run by an AI (an AI player in a local game, or a local
 * player while the always-AI flag is set), the selected AI plays the phase at once. A local human
 * instead has planting enabled on their own field and disabled on the opponent's. For any other
 * player the promise just resolves.
 */
using System;
using System.Linq;
using Promises;
using UnityEngine;
using garvoVo.Logic.BDD.Model;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using _GarvoVoLibs;

namespace Assets.Scripts.Commands.Display
{
	public class InteractionHandPlantingPhaseCommand : ICommand
	{
		private Guid playerId;
		private bool reload;

		public InteractionHandPlantingPhaseCommand(Guid pId, bool reload)
		{
			playerId = pId;
			this.reload = reload;
		}

		public Promise<Exception> Execute()
		{

			if (reload)
			{
				Debug.Log ("RELOAD!");
				EndTurnButton.Instance.Deactivate();
			}
			var handPlantingDeferred = new Deferred<Exception>();

			var game = GameHolder.Instance.GetCurrentGameData();

			GiftsToPlaceManager.Instance.Reset ();

			if (game.IsLocal && game.AiPlayers.Contains(playerId) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
			{
				// The AI is picked by the player's index in the sorted player list.
				int index = game.Data.PlayerGuidsSorted.IndexOf(playerId);
				AIHolder.Instance.SelectedAI(index, GameHolder.Instance.GetCurrentGameData().Data, false).AI.DoHandPlantingPhase(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, playerId);
				handPlantingDeferred.Resolve();
			}
			else
			{
				if (game.LocalPlayers.Contains(playerId))
				{
					// With two local players each field is found by sorted player position; with
					// one, the player's field is slot 0 and the opponent's is slot 1.
					if (game.LocalPlayers.Count == 2)
					{

						MainGameScreenManager.Instance.PlantingFieldManagers[game.Data.PlayerGuidsSorted.IndexOf(playerId)].HandPlantingInteraction(game.Data.Players[playerId],BeanType.None);
						Guid opponent = game.Data.PlayerOneID;
						if(opponent == playerId)
						{
							opponent = game.Data.PlayerTwoID;
						}
						MainGameScreenManager.Instance.PlantingFieldManagers[game.Data.PlayerGuidsSorted.IndexOf(opponent)].DisableHandPlant();
					}
					else if(game.LocalPlayers.Count == 1)
					{
						MainGameScreenManager.Instance.PlantingFieldManagers[0].HandPlantingInteraction(game.Data.Players[playerId],BeanType.None);
						MainGameScreenManager.Instance.PlantingFieldManagers[1].DisableHandPlant();
					}
					// End turn is offered only once a card has been planted this turn; before
					// that, a copy of the game is saved as LastStadium.
					if(game.Data.CardsPlanted > 0)
					{
						Db.Log ("xxxxxxxxx hand Planting");
						EndTurnButton.Instance.Activate();
					}
					else
					{
						MainGameScreenManager.Instance.LastStadium = new Game(game.Data);
					}
					Run.After (0.5f, ()=>{
						CardSlotsManager.Instance.PulseCard(false);
					});
				}
				handPlantingDeferred.Resolve();
			}

			return handPlantingDeferred.Promise();
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}

/*
 * Runs the step in which a player places the gift cards in cardsToPlace. On reload, the
 * gifts-to-place display is rebuilt, and so is the other-gift panel when the check below finds
 * one. A player under AI control acts at once, before any cards are shown. Then, for every player,
 * GiftsToPlaceManager adds the cards, with discarding allowed only for local humans. The promise
 * resolves after UpdateData.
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

    public class InteractionGiftPlantingPhaseCommand : ICommand
    {
        private Guid playerId;
		private System.Collections.Generic.List<BeanType> cardsToPlace;
		private bool reload;


        public InteractionGiftPlantingPhaseCommand(Guid playerid, System.Collections.Generic.List<BeanType> cardstoplace, bool reload)
		{
			this.playerId = playerid;
            this.cardsToPlace = cardstoplace;
			this.reload = reload;
		}

		public Promise<Exception> Execute()
		{
            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
			if (this.reload)
			{
				Debug.Log("RELOAD!");
                GiftsToPlaceManager.Instance.Reload(cardsToPlace, playerId);
				bool isOtherGift = false;
                // isOtherGift ends up reflecting only the last entry the loop visits whose key is
                // not playerId. It is true when that player has exactly one gift to place.
                foreach (var gift in gameData.Data.GiftsToPlace)
                {
                    if (gift.Key != playerId)
                    {
                        isOtherGift = gift.Value.Count == 1;
                    }
                }
				if (isOtherGift)
				{
					GiftPanelManager.Instance.ReloadOtherGift(gameData.LocalPlayers.Contains(this.playerId), gameData.Data.CurrentGiftCard);
				}
			}
			Deferred<Exception> def = new Deferred<Exception>();
			bool isLocal = false;
			bool canDiscard = false;
			if ((gameData.IsLocal && gameData.AiPlayers.Contains(this.playerId)) || (AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(this.playerId)))
            {
                MainGameScreenManager.Instance.UpdateHUDInfos();
                int index = gameData.Data.PlayerGuidsSorted.IndexOf(this.playerId);
                AIHolder.Instance.SelectedAI(index, GameHolder.Instance.GetCurrentGameData().Data).AI.DoGiftPlantingPhase(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.playerId);
            }
            else if (gameData.LocalPlayers.Contains(this.playerId))
			{
                // With two local players and no AI, only player one may discard. For example, with
                // LocalPlayers {A, B}, no AI and PlayerOneID A, A gets canDiscard true and B gets
                // false. In any other setup a local human may discard; AI and remote players never
                // may.
                if ((gameData.LocalPlayers.Count == 2) && (gameData.AiPlayers.Count == 0))
                {
                    canDiscard = (playerId == gameData.Data.PlayerOneID);
                }
                else
                {
                    canDiscard = true;
                }
                isLocal = true;
			}
			// The AI path updates the HUD above, so this covers the local human case. Remote
			// players get no HUD update.
			if (isLocal)
			{
				MainGameScreenManager.Instance.UpdateHUDInfos();
			}
			global::_GarvoVoLibs.Db.Log("Add GIFTS!!!", null);
			GiftsToPlaceManager.Instance.AddGiftCards(cardsToPlace, playerId, canDiscard).Done(delegate()
			{
				GiftsToPlaceManager.Instance.UpdateData(cardsToPlace, isLocal);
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

/*
 * Runs the gifting phase for one player. A player under AI control acts through DoGiftingPhase, or
 * does nothing in the tutorial. A local human gets the gift panel in offering mode, and the
 * promise resolves only after the panel is shown and the card slots are rearranged. Any other
 * player sees the panel hidden. On reload, the end turn button is turned off first.
 */
using System;

using Promises;

using UnityEngine;

using garvoVo.BaseLogic;
using garvoVo.Logic.BDD.AI;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;



namespace Assets.Scripts.Commands.Display
{
	public class InteractionGiftingPhaseCommand : ICommand
	{
        private Guid playerId;
        private bool reload;


        public InteractionGiftingPhaseCommand(Guid pId, bool reload)
        {
            this.playerId = pId;
            this.reload = reload;
        }

		public Promise<Exception> Execute()
		{
			if (this.reload)
			{
				Debug.Log("RELOAD!");
                // Reload only turns the button off; none of the branches below turn it back on.
                EndTurnButton.Instance.Deactivate();
            }
			Deferred<Exception> def = new Deferred<Exception>();
            GameData<garvoVo.Logic.BDD.Model.Game, garvoVo.Logic.BDD.Model.Player, garvoVo.Logic.BDD.Model.Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            MainGameScreenManager.Instance.UpdateHUDInfos();
            if ((gameData.IsLocal && gameData.AiPlayers.Contains(this.playerId)) || (AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(this.playerId)))
            {
                if (MainGameScreenManager.Instance.InTutorial)
                {
                    def.Resolve();
                    return def.Promise();
                }

                global::_GarvoVoLibs.Db.Log("GIFTING PHASE AI", null);
                int index = gameData.Data.PlayerGuidsSorted.IndexOf(this.playerId);
                AIHolder.Instance.SelectedAI(index, GameHolder.Instance.GetCurrentGameData().Data).AI.DoGiftingPhase(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.playerId);
                def.Resolve();
            }
            else if (gameData.LocalPlayers.Contains(this.playerId))
            {
                GiftPanelManager.Instance.GiftPanelMode = GiftPanelMode.Offering;
                global::_GarvoVoLibs.Db.Log("GIFTING PHASE", null);
                // RearrangeCards starts only in Show's Done, so the cards move once the panel's
                // promise has completed.
                GiftPanelManager.Instance.Show(true).Done(delegate()
                {
                    CardSlotsManager.Instance.RearrangeCards().Done(delegate()
                    {
                        def.Resolve();
                    });
                });
                // This snapshot is stored as soon as Show is called, without waiting for its
                // promise.
                MainGameScreenManager.Instance.LastStadium = new garvoVo.Logic.BDD.Model.Game(gameData.Data);
            }
            else
            {
                GiftPanelManager.Instance.Show(false);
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

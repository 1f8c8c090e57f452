/*
 * Drives the in-game screen of a two-player card game. It fills the HUD from the current game
 * model held by a GameHolderBase singleton, keeps running score labels, scrolls the field content,
 * toggles the menu and chat panels, steps through a tutorial and tears the screen down at game
 * end. InitData, StartGame and UpdateHUDInfos read the same model and apply one side rule: the
 * first local player goes on the left, except that player one goes on the left when no player or
 * two or more players are local. Scores are kept in hundredths in localTempScore and
 * remoteTempScore; they are set from the model on a rebuild and then changed by AddScore and
 * RemoveScore. LastStadium is the game snapshot that SaveLocalGame writes to disk and
 * RevertToLastStadium restores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _GarvoVoLibs;
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Shared;
using GalleLix.Util;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.Logic.BDD.AI;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using garvoVo.Logic.BDD.Model.Actions;
using I2.Loc;
using Promises;
using UnityEngine;
using UnifiedIO;
using UnityEngine.UI;

namespace Assets.Scripts.GameScreen
{
	/// <summary>
	/// Reached as a singleton through its zfMonoBehaviourSingleton base. Every method here uses
	/// index 0 of PlantingFieldManagers, ScoreTexts and CopperTexts for the left side and index 1
	/// for the right.
	/// </summary>
	class MainGameScreenManager : zfMonoBehaviourSingleton<MainGameScreenManager>
	{

		/// <summary>
		/// True while a replay is shown (see EndGame). It makes SaveLocalGame skip, makes
		/// SurrenderClicked go straight to the main menu, and makes EndGame remove the game from
		/// the holder.
		/// </summary>
		public bool Reloading = false;
		public bool SkipAnimations = false;
		/// <summary>
		/// Set by InitGameScreen. A tutorial game is never saved by SaveLocalGame, and when this is
		/// false InitGameScreen hides the tutorial overlay.
		/// </summary>
		public bool InTutorial = false;

		public zfUGUITweener MenuTweener;

		public PlantingFieldManager[] PlantingFieldManagers;
		public Text[] ScoreTexts;
		public Text[] CopperTexts;

		public Text RemoteCards;
		public Text DeckCount;
		public Slider DeckSlider;
		public RawImage LocalAvatar;
		public RawImage RemoteAvatar;

		public RectTransform ViewPort;
		public RectTransform ScrollContent;
		/// <summary>
		/// Largest child count passed to ScrollTo since the last HUD rebuild. Each rebuild resets
		/// it to 0 before updating the fields and then sizes ScrollContent from it.
		/// </summary>
		public int MaximumChildren = 0;

		public CanvasScaler Scale;

		/// <summary>
		/// Running scores in hundredths of a coin: whole coins times 100 plus the copper score.
		/// InitData and StartGame reset them from the model, AddScore and RemoveScore change them,
		/// and UpdateHUDInfos leaves them and their labels alone.
		/// </summary>
		private int localTempScore = 0;
		private int remoteTempScore = 0;

		/// <summary>
		/// Game snapshot written by SaveLocalGame and restored by RevertToLastStadium. Within this
		/// class it is only assigned in RevertToLastStadium.
		/// </summary>
		public Game LastStadium;

		/// <summary>
		/// Prepares the screen for the current game and returns a promise that is already resolved.
		/// For online games it sets up chat for the first local player, if there is one, clears the
		/// chat and requests the chat history. That request completes later, so a resolved promise
		/// does not mean the chat has loaded.
		/// </summary>
		public Promise InitGameScreen(bool Reloading, bool Tutorial, Guid gameId)
		{
			var p = new Deferred();

			InTutorial = Tutorial;
			this.Reloading = Reloading;

			var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

			if (!InTutorial) {
				zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
			}

			if (!game.IsLocal) {
				if (game.LocalPlayers.Count > 0) {
				// The chat side of the local player is its index in PlayerGuidsSorted. History
				// messages below use the same ordering for their senders.
				int LocalPlayerPosition = game.Data.PlayerGuidsSorted.IndexOf (game.LocalPlayers [0]);
				zfMonoBehaviourSingleton<GameChatManager>.Instance.Setup (
					game.Data.Players [game.LocalPlayers [0]].Name,
					game.Data.Id,
					LocalPlayerPosition,
					true,
					game.LocalPlayers [0]);
				}
				zfMonoBehaviourSingleton<GameChatManager>.Instance.Clear();

				MessageManager.GameHub.RequestChatThreadForGame(new GuidSignal(game.Data.Id))
					.Done(signal =>
				       	{
							// History messages are added in the order the server returns them.
							// Each sender is looked up by id in the game's player table, so a
							// sender missing from that table would fail the lookup.
							foreach (var message in signal.ChatThread.ChatMessages)
							{
								Player sendingPlayer = game.Data.Players[message.Sender];
								int sendingPlayerPosition = game.Data.PlayerGuidsSorted.IndexOf(sendingPlayer.Id);
								zfMonoBehaviourSingleton<GameChatManager>.Instance.AddChat(message.Message, sendingPlayerPosition, sendingPlayer.Name, false);
							}
				       	});
			}

			// The HUD is rebuilt before the menu panel is closed. menuShown is reset so the next
			// ToMenuView call opens the menu.
			InitData();

			zfMonoBehaviourSingleton<GiftPanelManager>.Instance.Hide();
			zfMonoBehaviourSingleton<GiftsToPlaceManager>.Instance.Reset();

			menuShown = false;
			MenuTweener.StartTransition("Exit");

			p.Resolve();
			return p.Promise();
		}

		/// <summary>
		/// Returns the left field for the player drawn on the left and the right field for any
		/// other id, so an unknown id also gets the right field. It reads LocalPlayers[0], so it
		/// needs at least one local player.
		/// </summary>
		public PlantingFieldManager GetPlantingField(Guid playerID)
		{
			var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

			var localPlayer = data.Data.Players[data.LocalPlayers[0]];
			var remotePlayer = data.Data.Players[data.Data.PlayerTwoID];
			if (data.LocalPlayers.Count > 1)
			{
				localPlayer = data.Data.Players[data.Data.PlayerOneID];
			}
			else if (data.LocalPlayers[0] == data.Data.PlayerTwoID)
			{
				remotePlayer = data.Data.Players[data.Data.PlayerOneID];
			}

			if (playerID == localPlayer.Id) {
				return PlantingFieldManagers [0];
			} else {
				return PlantingFieldManagers [1];
			}
		}



		/// <summary>
		/// Turns off harvest dragging, then asks both fields to check harvest for one player. That
		/// player is the current player when two or more players are local, and otherwise the first
		/// local player. Like GetPlantingField, it needs at least one local player.
		/// </summary>
		public void CheckHarvest()
		{
			var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

			zfMonoBehaviourSingleton<HarvestDragManager>.Instance.Interactable = false;

			var localPlayer = data.Data.Players[data.LocalPlayers[0]];
			var remotePlayer = data.Data.Players[data.Data.PlayerTwoID];
			var idToCheck = localPlayer.Id;
			if (data.LocalPlayers.Count > 1)
			{
				localPlayer = data.Data.Players[data.Data.PlayerOneID];
				idToCheck = data.Data.CurrentPlayer;
			}
			else if (data.LocalPlayers[0] == data.Data.PlayerTwoID)
			{
				remotePlayer = data.Data.Players[data.Data.PlayerOneID];
			}

			PlantingFieldManagers[0].CheckHarvest(idToCheck);
			PlantingFieldManagers[1].CheckHarvest(idToCheck);

		}

		/// <summary>
		/// Rebuilds the whole HUD from the current game data. Unlike GetPlantingField, this also
		/// works with no local players, such as an AI-only or spectated game, and then shows player
		/// one on the left.
		/// </summary>
		public void InitData()
		{
			// Every rebuild and refresh turns harvest dragging off before touching the fields.
			zfMonoBehaviourSingleton<CardSlotsManager>.Instance.Clear(true);
			zfMonoBehaviourSingleton<HarvestDragManager>.Instance.Interactable = false;

			var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

			Player localPlayer = data.Data.Players[data.Data.PlayerOneID];

			if (data.LocalPlayers.Count > 0)
			{
				localPlayer = data.Data.Players[data.LocalPlayers[0]];
			}
			var remotePlayer = data.Data.Players[data.Data.PlayerTwoID];
			if (data.LocalPlayers.Count > 1)
			{
				localPlayer = data.Data.Players[data.Data.PlayerOneID];
			}
			else if ((data.LocalPlayers.Count > 0) && (data.LocalPlayers[0] == data.Data.PlayerTwoID))
			{
				remotePlayer = data.Data.Players[data.Data.PlayerOneID];
			}

			zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(localPlayer.ImageUrl).Done(
				tuple => {
					LocalAvatar.texture = tuple.Item2;
				});
			zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(remotePlayer.ImageUrl).Done(
				tuple => {
					RemoteAvatar.texture = tuple.Item2;
				});

			MaximumChildren = 0;

			PlantingFieldManagers[0].UpdateData(localPlayer);

			// Example: 3 coins and a copper score of 45 give 345, shown as "3" and "45". A copper
			// score of 100 or more carries into the coin label.
			this.localTempScore = localPlayer.Coins * 100 + CardController.GetCopperScore(localPlayer);
			ScoreTexts[0].text = (this.localTempScore / 100).ToString ();
			CopperTexts[0].text = (this.localTempScore % 100).ToString ();

			PlantingFieldManagers[1].UpdateData(remotePlayer);

			this.remoteTempScore = remotePlayer.Coins * 100 + CardController.GetCopperScore(remotePlayer);
			ScoreTexts[1].text = (this.remoteTempScore / 100).ToString ();
			CopperTexts[1].text = ((this.remoteTempScore) % 100).ToString ();

			RemoteCards.text = remotePlayer.Hand.Count.ToString();

			// Content height is 301.1 plus 26.3 per child. MaximumChildren was reset above, so the
			// height uses whatever value the field updates leave in it. For example, 4 gives
			// 406.3.
			var sizeDelta = ScrollContent.sizeDelta;
			sizeDelta.y = 301.1f + MaximumChildren * 26.3f;
			ScrollContent.sizeDelta = sizeDelta;

			// The slider gets the deck count divided by 88, so 44 cards give 0.5. The Slider
			// clamps the value to its own range.
			DeckCount.text = data.Data.BeanCardDeck.Count.ToString();
			DeckSlider.value = data.Data.BeanCardDeck.Count / 88f;

		}

		/// <summary>
		/// Like InitData, but it also loads a hand into the card slots. The returned promise
		/// resolves only when CardSlotsManager.InitData completes, while the fields, scores, scroll
		/// height and deck labels are set straight away.
		/// </summary>
		public Promise StartGame()
		{
			var def = new Deferred();
			zfMonoBehaviourSingleton<HarvestDragManager>.Instance.Interactable = false;

			var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
			var localID = data.LocalPlayers.Count > 0 ? data.LocalPlayers[0] : data.Data.PlayerOneID;
			var remoteID = data.Data.PlayerTwoID;
			if (data.LocalPlayers.Count > 1)
			{
				localID = data.Data.PlayerOneID;
			}
			else if (data.LocalPlayers.Count > 0 && data.LocalPlayers[0] == data.Data.PlayerTwoID)
			{
				remoteID = data.Data.PlayerOneID;
			}

			// The card slots show the current player's hand when that player is local or when no
			// player is local. Otherwise they show the first local player's hand, so a single
			// online player sees their own cards during the opponent's turn.
			if ((data.LocalPlayers.Contains(data.Data.CurrentPlayer)) || data.LocalPlayers.Count == 0) {
				zfMonoBehaviourSingleton<CardSlotsManager>.Instance.InitData(data.Data.Players [data.Data.CurrentPlayer]).Done(
					() => {
						def.Resolve();
					});
			} else {
				zfMonoBehaviourSingleton<CardSlotsManager>.Instance.InitData(data.Data.Players [data.LocalPlayers[0]]).Done(
					() => {
						def.Resolve();
					});
			}

			MaximumChildren = 0;

			// With zero, two or more local players, player one is on the left and player two on
			// the right. With exactly one local player, that player is on the left and the other
			// on the right, whichever seat they hold.
			if (data.LocalPlayers.Count != 1) {
				PlantingFieldManagers [0].UpdateData (data.Data.Players [data.Data.PlayerOneID]);

				this.localTempScore = data.Data.Players[data.Data.PlayerOneID].Coins * 100 + CardController.GetCopperScore(data.Data.Players[data.Data.PlayerOneID]);
				ScoreTexts [0].text = (this.localTempScore / 100).ToString ();
				CopperTexts [0].text = (this.localTempScore % 100).ToString ();

				PlantingFieldManagers [1].UpdateData (data.Data.Players [data.Data.PlayerTwoID]);

				this.remoteTempScore = data.Data.Players[data.Data.PlayerTwoID].Coins * 100 + CardController.GetCopperScore(data.Data.Players[data.Data.PlayerTwoID]);
				ScoreTexts [1].text = (this.remoteTempScore / 100).ToString ();
				CopperTexts [1].text = (this.remoteTempScore % 100).ToString ();


				RemoteCards.text = data.Data.Players [data.Data.PlayerTwoID].Hand.Count.ToString();

			} else {

				// remoteKey starts as player one and switches to player two when the local player
				// is player one.
				var remoteKey = data.Data.PlayerOneID;
				if (data.LocalPlayers [0] == remoteKey) {
					remoteKey = data.Data.PlayerTwoID;
				}

				PlantingFieldManagers[0].UpdateData(data.Data.Players[data.LocalPlayers[0]]);

				this.localTempScore = data.Data.Players[data.LocalPlayers[0]].Coins * 100 + CardController.GetCopperScore(data.Data.Players[data.LocalPlayers[0]]);
				ScoreTexts[0].text = (this.localTempScore / 100).ToString ();
				CopperTexts[0].text = (this.localTempScore % 100).ToString ();

				PlantingFieldManagers[1].UpdateData(data.Data.Players[remoteKey]);

				this.remoteTempScore = data.Data.Players[remoteKey].Coins * 100 + CardController.GetCopperScore(data.Data.Players[remoteKey]);
				ScoreTexts[1].text = (this.remoteTempScore / 100).ToString ();
				CopperTexts[1].text = (this.remoteTempScore % 100).ToString ();

				RemoteCards.text = data.Data.Players[remoteKey].Hand.Count.ToString();
			}

			var sizeDelta = ScrollContent.sizeDelta;
			sizeDelta.y = 301.1f + MaximumChildren * 26.3f;
			ScrollContent.sizeDelta = sizeDelta;

			DeckCount.text = data.Data.BeanCardDeck.Count.ToString();
			DeckSlider.value = data.Data.BeanCardDeck.Count / 88f;

			return def.Promise();

		}

		/// <summary>
		/// Refreshes only the card slots. It picks the hand by the same rule as StartGame, but
		/// calls SetData instead of InitData.
		/// </summary>
		public void UpdateHand()
		{
			var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

			if ((data.LocalPlayers.Contains(data.Data.CurrentPlayer)) || data.LocalPlayers.Count == 0) {
				zfMonoBehaviourSingleton<CardSlotsManager>.Instance.SetData(data.Data.Players [data.Data.CurrentPlayer]);
			} else {
				zfMonoBehaviourSingleton<CardSlotsManager>.Instance.SetData(data.Data.Players [data.LocalPlayers[0]]);
			}

		}

		/// <summary>
		/// Refreshes the hand, fields, remote hand count, scroll height and deck labels, but not
		/// the score labels, which keep their incremental values. The promise is resolved before
		/// the method returns.
		/// </summary>
		public Promise UpdateHUDInfos()
		{
			zfMonoBehaviourSingleton<HarvestDragManager>.Instance.Interactable = false;
			var p = new Deferred();
			var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

			if ((data.LocalPlayers.Contains(data.Data.CurrentPlayer)) || data.LocalPlayers.Count == 0) {
				zfMonoBehaviourSingleton<CardSlotsManager>.Instance.SetData(data.Data.Players [data.Data.CurrentPlayer]);
			} else {
				zfMonoBehaviourSingleton<CardSlotsManager>.Instance.SetData(data.Data.Players [data.LocalPlayers[0]]);
			}

			MaximumChildren = 0;
			if (data.LocalPlayers.Count != 1) {
				PlantingFieldManagers [0].UpdateData (data.Data.Players [data.Data.PlayerOneID]);
				PlantingFieldManagers [1].UpdateData (data.Data.Players [data.Data.PlayerTwoID]);
				RemoteCards.text = data.Data.Players [data.Data.PlayerTwoID].Hand.Count.ToString();
			} else {

				var remoteKey = data.Data.PlayerOneID;
				if (data.LocalPlayers [0] == remoteKey) {
					remoteKey = data.Data.PlayerTwoID;
				}
					
				PlantingFieldManagers [0].UpdateData (data.Data.Players [data.LocalPlayers [0]]);
				PlantingFieldManagers [1].UpdateData (data.Data.Players [remoteKey]);

				RemoteCards.text = data.Data.Players [remoteKey].Hand.Count.ToString();
			}
			Db.Log ("-------- UPDATE --------");
			Db.Log ("Local: " + localTempScore + " | Remote: " + remoteTempScore);


			var sizeDelta = ScrollContent.sizeDelta;
			sizeDelta.y = 301.1f + MaximumChildren * 26.3f;
			ScrollContent.sizeDelta = sizeDelta;

			DeckCount.text = data.Data.BeanCardDeck.Count.ToString();
			DeckSlider.value = data.Data.BeanCardDeck.Count / 88f;

			p.Resolve();

			return p.Promise();
		}

		/// <summary>
		/// Tweens the content back to y 0 over the given duration, keeping its x. The promise
		/// resolves when the tween completes.
		/// </summary>
		public Promise ScrollUp(float duration)
		{
			var def = new Deferred();

			var anchorPos = ScrollContent.anchoredPosition;
			anchorPos.y = 0.0f;
			Go.to(ScrollContent, duration,
				  new GoTweenConfig()
					  .vector2Prop("anchoredPosition", anchorPos)
					  .onComplete(
						  tween => {
							  def.Resolve();
						  }));

			return def.Promise();
		}

		/// <summary>
		/// Scrolls so the row for newChildCount is in view. The content only grows: when
		/// newChildCount exceeds MaximumChildren, the height becomes 491.1 plus 26.3 per child. The
		/// target y is 301.1 plus 26.3 per child minus the mask height, and never below 0. Example:
		/// a viewport of 720 gives a mask of 600, and 20 children give a height of 1017.1 and a
		/// target of 227.1, tweened over a quarter of GUIMovementDuration.
		/// </summary>
		public Promise ScrollTo(int newChildCount)
		{
			var def = new Deferred();

			if (MaximumChildren < newChildCount)
			{
				MaximumChildren = newChildCount;

				var sizeDelta = ScrollContent.sizeDelta;
				sizeDelta.y = 491.1f + MaximumChildren * 26.3f;
				ScrollContent.sizeDelta = sizeDelta;
			}

			var maskHeight = CalculateViewPortHeight() -120.0f;
			var anchorPos = ScrollContent.anchoredPosition;
			anchorPos.y = Mathf.Max(0.0f, (301.1f + newChildCount * 26.3f -maskHeight));

			// When the whole content fits inside the mask there is nothing to scroll. The promise
			// then resolves at once and the content stays where it is.
			if (ScrollContent.sizeDelta.y <= maskHeight)
			{
				def.Resolve();
				return def.Promise();
			}

			Db.Log("Scroll to " + anchorPos.y);

			Go.to(ScrollContent, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.25f,
				  new GoTweenConfig()
					  .vector2Prop("anchoredPosition", anchorPos)
					  .onComplete(
						  tween => {
							  def.Resolve();
						  }));
			return def.Promise();
		}

		/// <summary>
		/// Converts the screen height to canvas units by scaling it with the reference width over
		/// the screen width. For example, a reference width of 1280 on a 1920x1080 screen gives
		/// 1080 * 1280 / 1920 = 720.
		/// </summary>
		float CalculateViewPortHeight()
		{
			float scaleHeight = (Scale.referenceResolution.x / Screen.width);
			return Screen.height * scaleHeight;
		}

		/// <summary>
		/// The left field handles the harvest when it reports the player as its own, and is passed
		/// true. Any other player goes to the right field with false.
		/// </summary>
		public Promise HarvestField(Guid playerId, int fieldIndex, int score)
		{
			if (PlantingFieldManagers [0].IsPlayersField(playerId)) {
				return PlantingFieldManagers [0].HarvestField (playerId, fieldIndex, score, true);
			} else {
				return PlantingFieldManagers [1].HarvestField (playerId, fieldIndex, score, false);
			}
		}

		/// <summary>
		/// scoreValue is in hundredths, like the running scores. For example, adding 60 to 345
		/// gives 405, shown as "4" and "5". Only the running total and its labels change, not the
		/// game model.
		/// </summary>
		public void AddScore(bool isLocal, int scoreValue)
		{
			Db.Log("AddScore " + scoreValue);

			if (isLocal)
			{
				this.localTempScore += scoreValue;
				ScoreTexts[0].text = (this.localTempScore / 100).ToString();
				CopperTexts[0].text = (this.localTempScore % 100).ToString();
			}
			else
			{
				this.remoteTempScore += scoreValue;
				ScoreTexts[1].text = (this.remoteTempScore / 100).ToString();
				CopperTexts[1].text = (this.remoteTempScore % 100).ToString();
			}
			Db.Log("Local: " + localTempScore + " | Remote: " + remoteTempScore);
		}

		/// <summary>
		/// Mirror of AddScore that subtracts. The labels again show the integer quotient and
		/// remainder of the new total by 100.
		/// </summary>
		public void RemoveScore(bool isLocal, int scoreValue)
		{
			Db.Log("RemoveScore " + scoreValue);

			if (isLocal)
			{
				this.localTempScore -= scoreValue;
				ScoreTexts[0].text = (this.localTempScore / 100).ToString();
				CopperTexts[0].text = (this.localTempScore % 100).ToString();
			}
			else
			{
				this.remoteTempScore -= scoreValue;
				ScoreTexts[1].text = (this.remoteTempScore / 100).ToString();
				CopperTexts[1].text = (this.remoteTempScore % 100).ToString();
			}

			Db.Log("Local: " + localTempScore + " | Remote: " + remoteTempScore);
		}

		/// <summary>
		/// Saves a local game when game data exists, hides the yes/no panel and destroys every
		/// child of the movement layer. It then plays the loading transition and does the rest of
		/// the cleanup inside its callback. toRunning picks the destination: false calls
		/// FullyLoaded(true), and true calls FullyLoaded(false) and then RunningClicked.
		/// </summary>
		public void EndGame(bool toRunning)
		{

			// The save happens here, before CurrentGameGuid is cleared in the callback, because
			// SaveLocalGame reads the current game.
			if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() != null && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data != null)
			{
				var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
				if (data != null)
					if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[data.Id].IsLocal)
				{
					SaveLocalGame();
				}
			}

			zfMonoBehaviourSingleton<YesNoActionPanelManager>._.Hide();

			List<GameObject> toDestroyList = new List<GameObject>();
			foreach (Transform child in zfMonoBehaviourSingleton<MovementLayerManager>._.transform)
			{
				toDestroyList.Add(child.gameObject);
			}

			foreach (var child in toDestroyList)
			{
				Destroy(child);
			}

			// The cleanup below runs only when the ToLoadingScreen transition calls back.
			zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
			{
				MonoBehaviourSingleton<SoundManager>.Instance.StopAllSounds();

				zfMonoBehaviourSingleton<AIHolderBase<IAIObject<IbddAI, Game>, IbddAI, Game>>._.ClearAIInstances();

				zfMonoBehaviourSingleton<AchievementsManager>.Instance.UnlockQueuedAchievements(true, true);

				// A replay (shown as reloading) is held only while it is on screen.
				if (Reloading)
				{
					zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.Remove(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid);
				}
				// Clearing CurrentGameGuid marks that no game is current. OnApplicationFocus
				// checks for Guid.Empty before saving.
				zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid = Guid.Empty;
				zfMonoBehaviourSingleton<MessageManager>._.EmptyQueues();


				if (toRunning == false)
				{
					MonoBehaviourSingleton<SoundManager>.Instance.StopPlayingGameMusic();
					((MenuManager)zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance).AdditionalBackgrounds.SetActive(true);
					zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSideBars", () =>
					{
						zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.FullyLoaded(true);
					});
				}
				else
				{
					MonoBehaviourSingleton<SoundManager>.Instance.StopPlayingGameMusic();
					((MenuManager)zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance).AdditionalBackgrounds.SetActive(true);
					zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSideBars", () =>
					{

						zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.FullyLoaded(false);
						zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.RunningClicked();
					});

				}
			});
		}

		/// <summary>
		/// Writes LastStadium as JSON to /games/&lt;game id&gt;.gam. It does nothing when there is
		/// no snapshot, no current game, an online game, a running tutorial or a replay. Copy is
		/// set to false on the snapshot before serializing, so the file holds false. Any exception
		/// is logged and not rethrown, so EndGame and the application hooks carry on.
		/// </summary>
		public void SaveLocalGame()
		{
			try
			{
				if (LastStadium == null
					|| zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() == null
					|| !zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().IsLocal
					|| InTutorial
					|| Reloading)
				{
					return;
				}

				LastStadium.Copy = false;

				var json = JsonHelper.Serialize(LastStadium);

            	const string folder = "/games";
				Directory.Create(folder);

				File.WriteText(folder + "/" + LastStadium.Id + ".gam", json);

			}
			catch (Exception ex)
			{
				Db.LogException("Saving failed: ", ex);
			}
		}
	

		/// <summary>
		/// Pauses the replay and hides its controls, then asks MessageManager to go back to the
		/// menu with false. ToRunningGamesClicked passes true and leaves the replay controls as
		/// they are.
		/// </summary>
		public void ToMainMenuClicked()
		{
			MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
			zfMonoBehaviourSingleton<ReplayManager>.Instance.Pause();
			zfMonoBehaviourSingleton<ReplayManager>.Instance.ToggleControls(false);
			zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(false);
		}

		public void ToRunningGamesClicked()
		{
			MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
			zfMonoBehaviourSingleton<ReplayManager>.Instance.Pause();
			zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(true);
		}

		/// <summary>
		/// Tracks the menu panel. ToMenuView and ChatClicked never leave this and chatShown both
		/// set to true.
		/// </summary>
		public bool menuShown = false;
		/// <summary>
		/// Toggles the menu panel. Opening it also closes the chat panel and tells GameChatManager
		/// that chat is hidden. Closing it leaves chat untouched.
		/// </summary>
		public void ToMenuView()
		{
			if (!menuShown)
			{
				MenuTweener.StartTransition("Enter");
				menuShown = true;
				ChatTweener.StartTransition("Exit");
				chatShown = false;
				zfMonoBehaviourSingleton<GameChatManager>._.Shown = false;


			}
			else {
				menuShown = false;
				MenuTweener.StartTransition("Exit");
			}
		}

		/// <summary>
		/// Index of the next tutorial page. AdvanceTutorial shows that page and then increments the
		/// index.
		/// </summary>
		public int TutorialStep = 0;

		/// <summary>
		/// Each call shows page TutorialStep with 34 as the second argument, and the post-increment
		/// then moves to the next page. DisableAnims runs first on every call. Step 1 enables
		/// OwnFieldsAnimator, step 2 enables OwnGoldAnimator, and steps 3, 6, 7 and 10 pulse a
		/// card. At 35 it goes to the main menu without incrementing, so further calls repeat that,
		/// and values above 35 do nothing.
		/// </summary>
		public void AdvanceTutorial()
		{
			zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.DisableAnims();
			switch (TutorialStep)
			{
				case 0:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 1:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.OwnFieldsAnimator.enabled = true;
					break;
				case 2:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.OwnGoldAnimator.enabled = true;
					break;
				case 3:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					zfMonoBehaviourSingleton<CardSlotsManager>.Instance.PulseCard(true);
					break;
				case 4:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 5:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 6:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					zfMonoBehaviourSingleton<CardSlotsManager>.Instance.PulseCard(true);
					break;
				case 7:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true);
					zfMonoBehaviourSingleton<CardSlotsManager>.Instance.PulseCard(true);
					break;
				case 8:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 9:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 10:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true);
					zfMonoBehaviourSingleton<CardSlotsManager>.Instance.PulseCard(true);
					break;
				case 11:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true);
					break;
				case 12:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 13:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 14:
					// Steps 14 to 21 pass "Bottom" as an extra argument, and steps 23, 24 and 29
					// pass "Top". The other steps leave it out.
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true, "Bottom");
					break;
				case 15:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true, "Bottom");
					break;
				case 16:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true, "Bottom");
					break;
				case 17:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true, "Bottom");
					break;
				case 18:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true, "Bottom");
					break;
				case 19:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true, "Bottom");
					break;
				case 20:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true, "Bottom");
					break;
				case 21:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true, "Bottom");
					break;
				case 22:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 23:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true, "Top");
					break;
				case 24:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true, "Top");
					break;
				case 25:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 26:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true);
					break;
				case 27:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 28:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 29:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, false, true, "Top");
					break;
				case 30:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 31:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 32:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 33:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 34:
					zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 34, true, true);
					break;
				case 35:
					//Go to main Screen
					ToMainMenuClicked();
					break;
			}
		}

		public void DisplayEndGame()
		{
			
		}

		/// <summary>
		/// When focus is lost while a game is current, the game is saved. SaveLocalGame itself
		/// skips online, tutorial and replay games.
		/// </summary>
		void OnApplicationFocus(bool focusStatus)
		{
			Db.Log("Focus changed. Focusstatus: " + focusStatus);
			if (!focusStatus)
				if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance != null && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid != Guid.Empty)
			{
				SaveLocalGame();
			}
		}

		/// <summary>
		/// On quit it saves whenever a snapshot exists, and SaveLocalGame applies its own checks.
		/// </summary>
		void OnApplicationQuit()
		{
			if (LastStadium != null)
				SaveLocalGame();
		}

		/// <summary>
		/// ContextMenu adds this method to the component's context menu in the Unity editor. Inside
		/// the loading transition it drops queued server messages and makes LastStadium the data of
		/// its game. It then rebuilds the screen and reopens the interaction the snapshot was
		/// waiting on.
		/// </summary>
		[ContextMenu("RevertToLastStadium")]
		public void RevertToLastStadium()
		{
			zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ToLoadingScreen", () =>
			{
				zfMonoBehaviourSingleton<MessageManager>._.QueuedServerMessages.Clear();

				this.LastStadium.Copy = false;
				zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.Games[this.LastStadium.Id].Data = this.LastStadium;
				// LastStadium is then replaced by a new Game built from it, so the field no longer
				// refers to the object just made the game's data. All later reads in this callback
				// use the new object.
				this.LastStadium = new Game(this.LastStadium);

				InitGameScreen(false, false, this.LastStadium.Id);
				UpdateHUDInfos();
				zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("PlayStart");

				// A pending action decides which interaction to reopen, and action types not
				// listed here reopen none. With no pending action only the hand-planting phase can
				// resume; any other phase throws inside the transition callback.
				if (this.LastStadium.RoundDescription.ActionToComplete != null)
				{
					switch (this.LastStadium.RoundDescription.ActionToComplete.Type)
					{
						case ActionType.AcceptGift:
							zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionAcceptGift(LastStadium.CurrentPlayer, ((AcceptGiftAction)LastStadium.RoundDescription.ActionToComplete).CardType, true);
							break;
						case ActionType.ChooseCardToGift:
							zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionGiftingPhase(LastStadium.CurrentPlayer, true);
							break;
						case ActionType.ChooseExactCardToGift:
							zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionChooseExactCardToGift(LastStadium.CurrentPlayer, ((ChooseExactCardToGiftAction)LastStadium.RoundDescription.ActionToComplete).CardType, true);
							break;
						case ActionType.PlantBeanFromGift:
							// lastPlacingPlayer is reset before the gift planting phase starts.
							// The gifts to place are taken from GiftsToPlace under the current
							// player's id.
							zfMonoBehaviourSingleton<GiftsToPlaceManager>.Instance.lastPlacingPlayer = Guid.Empty;
							zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionGiftPlantingPhase(LastStadium.CurrentPlayer, LastStadium.GiftsToPlace[LastStadium.CurrentPlayer], true);
							break;
					}
				}
				else
				{
					if (this.LastStadium.GamePhase == GamePhase.HandPlantingPhase)
					{
						zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionHandPlantingPhase(LastStadium.CurrentPlayer, true);
					}
					else
					{
						throw new Exception("Don't know where to start from");
					}
				}

			});
		}

		/// <summary>
		/// During a replay this only returns to the main menu. Otherwise it asks for confirmation,
		/// and on yes sends a surrender for the current game; the no callback does nothing.
		/// </summary>
		public void SurrenderClicked()
		{
			if (Reloading)
			{
				ToMainMenuClicked();

				return;
			}

			zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("Surrender Popup"),
            () =>
            {
                var currentGuid = Guid.Empty;

                var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

                // In a local game without AI players the current player surrenders, and with AI
                // players the first local player does. In an online game the first local player
                // surrenders, and with no local player nothing is sent.
                if (data.IsLocal)
                {
                    if (data.AiPlayers.Count == 0)
                    {
                        currentGuid = data.Data.CurrentPlayer;
                    }
                    else
                    {
                        currentGuid = data.LocalPlayers[0];
                    }
                }
                else
                {
                    if (data.LocalPlayers.Count > 0)
                    {
                        currentGuid = data.LocalPlayers[0];
                    }
                    else
                    {
                        Db.Log("Dont know who is surrendering");
                        return;
                    }
                }

                zfMonoBehaviourSingleton<MessageManager>.Instance.RequestSurrenderAction(currentGuid, zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid);

            },
            () =>
            {
				return;
            },false,false,false,false);
		}

		/// <summary>
		/// True when the player is drawn on the left, using the same rule as GetPlantingField. It
		/// needs at least one local player.
		/// </summary>
		public bool IsLeftPlayer(Guid playerId)
		{
			var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

			var localPlayer = data.Data.Players[data.LocalPlayers[0]];
			var remotePlayer = data.Data.Players[data.Data.PlayerTwoID];
			if (data.LocalPlayers.Count > 1)
			{
				localPlayer = data.Data.Players[data.Data.PlayerOneID];
			}
			else if (data.LocalPlayers[0] == data.Data.PlayerTwoID)
			{
				remotePlayer = data.Data.Players[data.Data.PlayerOneID];
			}

			return localPlayer.Id == playerId;
		}

		public bool chatShown = false;
		public zfUGUITweener ChatTweener;

		/// <summary>
		/// Toggles the chat panel, but only for online games whose data exists. Opening chat closes
		/// the menu panel and hides the chat animations. Closing it leaves the menu as it is.
		/// </summary>
		public void ChatClicked()
		{
			if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() == null
				|| zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().IsLocal)
				return;

			MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");

			if (!chatShown)
			{
				ChatTweener.StartTransition("Enter");
				MenuTweener.StartTransition("Exit");
				chatShown = true;
				menuShown = false;
				zfMonoBehaviourSingleton<GameChatManager>._.HideAnims();
				zfMonoBehaviourSingleton<GameChatManager>._.Shown = true;
			}
			else {
				ChatTweener.StartTransition("Exit");
				chatShown = false;
				zfMonoBehaviourSingleton<GameChatManager>._.Shown = false;
			}
		}
	}


}

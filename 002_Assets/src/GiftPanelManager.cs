/*
 * Drives the gift-phase card panel. It deals the gift cards into a fanned holder for the side
 * whose turn it is, sets the gift buttons from each gift card's offer receiver, lets the player
 * pick a gift type, and moves the chosen cards into the opposite side's gift drop. Show,
 * SelectGiftPhase, RearrangeCards and AddGift return promises that resolve after tweens or timed
 * delays, so callers chain the next step on them. The giftPhaseInProgress flag stops a later Show
 * from redealing until Hide, AcceptGift or SelectGiftPhase clears it. IsLeftTurn maps the turn
 * player to the left (local) or remote holder.
 */
using _GarvoVoLibs;
using Assets.Scripts;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftPanelManager : zfMonoBehaviourSingleton<GiftPanelManager> {
	/// <summary>
	/// Show indexes this array by gift card position and GiftSelected by the gifttype value, so
	/// both must stay within its length.
	/// </summary>
	[SerializeField] private GiftButton[] GiftButtons;
	[SerializeField] private zfUGUITweener TopTweener;
	[SerializeField] private zfUGUITweener CenterTweener;

	[SerializeField] private zfUGUITweener LocalCardTweener;
	[SerializeField] private Transform LocalCardHolder;
	[SerializeField] private zfUGUITweener RemoteCardTweener;
	[SerializeField] private Transform RemoteCardHolder;

	[SerializeField] private CardDropHandler LocalGiftDrop;
	[SerializeField] private CardDropHandler RemoteGiftDrop;

	/// <summary>
	/// Index into GiftButtons of the raised button, or -1 when none is raised; Show and Clear reset
	/// it.
	/// </summary>
	private int currentGiftType;
	public GiftPanelMode GiftPanelMode;

	/// <summary>
	/// Only Show's delayed callback sets this true. While it is true, Show skips clearing and
	/// dealing and only refreshes the buttons.
	/// </summary>
	private bool giftPhaseInProgress;

	//DEBUG
	private Promises.Deferred testDeferred;
	private bool waitForTest;

	/// <summary>
	/// One-shot flag: the next Show resolves at once and clears it. SelectGiftPhase,
	/// GetCardsToPlant, GiftSelected and AddGift also clear it, which drops a pending skip.
	/// </summary>
	private bool skipNextShow;
	/// <summary>
	/// Shows whether the panel should be visible. Show sets it when the panel enters, and
	/// TogglePanel flips it to pick the fade target.
	/// </summary>
	private bool showPanel;

	/// <summary>
	/// Resolves the deferred handed to TestDef when W is pressed, then stops waiting, so one press
	/// resolves it once.
	/// </summary>
	void Update() {
		if (waitForTest && Input.GetKeyDown (KeyCode.W)) {
			testDeferred.Resolve();
			waitForTest = false;
		}
	}

	public void SkipNextShow(){
		Db.Log ("SKIP");
		skipNextShow = true;
	}

	private void TestDef(Promises.Deferred def, string msg){
		Db.Log ("HOOOOLD " + msg + " || PRESS W TO CONTINUE");
		testDeferred = def;
		waitForTest = true;
	}

	/// <summary>
	/// Despawns every card in both holders and both gift drops. The children go into one list
	/// first, so no holder's child list changes while it is still being enumerated.
	/// </summary>
	public void Clear(){
		currentGiftType = -1;
		Db.Log ("--- CLEAR GIFTPANEL ---");

		List<GameObject> cardList = new List<GameObject> ();

		foreach (Transform tr in LocalCardHolder)
			cardList.Add (tr.gameObject);
		foreach (Transform tr in RemoteCardHolder)
			cardList.Add (tr.gameObject);
		foreach (Transform tr in LocalGiftDrop.transform)
			cardList.Add (tr.gameObject);
		foreach (Transform tr in RemoteGiftDrop.transform)
			cardList.Add (tr.gameObject);

		foreach (GameObject go in cardList) {
			TrashMan.despawn (go);
		}
	}

	/// <summary>
	/// Resolves after GUIMovementDuration. On a first show that is not a reload, it waits further
	/// for the center panel's Enter transition. With reload true the top and center panels are not
	/// started. A pending skip resolves at once, although the harvest pulse is still turned off
	/// first.
	/// </summary>
	public Promise Show(bool enablebuttons, bool reload = false){
		Deferred def = new Deferred ();

		zfMonoBehaviourSingleton<HarvestDragManager>.Instance.SetHarvestPulse (false);

		if (skipNextShow) {
			Db.Log ("@-@-@-@-@ SKIPPED");
			skipNextShow = false;
			def.Resolve ();
			return def.Promise ();
		}

		GameData<Game, Player, Statistics> gameData = GameHolderBase<Game,Player,Statistics>.Instance.GetCurrentGameData();
		bool isLocalTurn = IsLeftTurn ();

		Db.Log ("@-@-@-@-Show Giftpanel: " + isLocalTurn.ToString() + "----");

		currentGiftType = -1;
		// Cards are dealt only at the start of a gift phase. Later calls during the phase leave
		// the dealt cards in place.
		if (!giftPhaseInProgress) {
			Db.Log ("@@@@@@ show full");
			Clear ();
			LocalGiftDrop.AcceptDrop = false;
			RemoteGiftDrop.AcceptDrop = false;
			Vector2[] posAndRot = CalculatePositionsAndRotations (gameData.Data.Gifts.Count, isLocalTurn);
		
			for (int i = 0; i < gameData.Data.Gifts.Count; i++) {
				GameObject card = TrashMan.spawn (Prefabholder.Instance.GetCardPrefab ((int)gameData.Data.Gifts [i]));

				Transform holder = isLocalTurn ? LocalCardHolder : RemoteCardHolder;
				card.transform.SetParent (holder);
				card.transform.localPosition = new  Vector3 (0, 0, 0);
				card.transform.localRotation = Quaternion.identity;
				card.transform.localScale = Vector3.one;

				RectTransform rt = card.GetComponent<RectTransform> ();

				rt.sizeDelta = new  Vector2 (99.1f, 153.8f);
				rt.anchoredPosition = new Vector2 (0, posAndRot [i].x);
				// A card whose target angle is above 180 starts at 359 rather than 0. The tween
				// to, for example, 330 then turns 29 degrees instead of sweeping from 0 through
				// 180.
				rt.localEulerAngles = posAndRot [i].y > 180 ? Vector3.forward * 359 : Vector3.zero;
				card.name = gameData.Data.Gifts [i].ToString ();

				card.GetComponent<CardDragHandler> ().DragTriggerDir = DragTriggerDir.None;

				Vector3 nuRot = Vector3.forward * posAndRot [i].y;
				Db.Log ("@@@@@ ROTATE: " + rt.localEulerAngles.z + " --> " + posAndRot [i].y);
			
				Go.to (rt, GameParameters.Instance.GUIMovementDuration, new GoTweenConfig ().localEulerAngles (nuRot));
			}

			MonoBehaviourSingleton<SoundManager>.Instance.Play ("DealCard");
			if (isLocalTurn)
				LocalCardTweener.StartTransition ("Enter");
			else
				RemoteCardTweener.StartTransition ("Enter");
		}


		// Buttons are drawn from one player's view. That is the current player when that player is
		// local and there is no AI player or AlwaysAI is set; otherwise it is player one. If the
		// chosen id is not a local player, player two is used.
		Guid buttonStateID = gameData.Data.PlayerOneID;


		if (gameData.LocalPlayers.Contains (gameData.Data.CurrentPlayer)) {
			if (gameData.AiPlayers.Count == 0 || AIHolder.Instance.AlwaysAI) {
				buttonStateID = gameData.Data.CurrentPlayer;
			}

		}

		if (!gameData.LocalPlayers.Contains (buttonStateID))
			buttonStateID = gameData.Data.PlayerTwoID;

		//set button states
		for (int i = 0; i < gameData.Data.GiftCards.Count; i++) {
			// State 1 means the card is offered to the viewing player, -1 that it is offered to
			// someone else, and 0 that it has no receiver (Guid.Empty). Only state 0 buttons
			// become interactive, and only when enablebuttons is true.
			int buttonState = 0;
			if (gameData.Data.GiftCards [i].OfferReceiver == buttonStateID) {
				buttonState = 1;
			} else if (gameData.Data.GiftCards [i].OfferReceiver != Guid.Empty) {
				buttonState = -1;
			}

			bool isSelectedButton = gameData.Data.CurrentGiftCard == gameData.Data.GiftCards [i].BeanType;

			// The selected button is snapped to the rest position before it animates, so its move
			// to its state is visible.
			if (isSelectedButton && enablebuttons) {
				GiftButtons [i].SetPosition (0, isSelectedButton, false);
				GiftButtons [i].AnimatePosition (buttonState, isSelectedButton, buttonState == 0 && enablebuttons);
			} else {
				GiftButtons [i].SetPosition (buttonState, isSelectedButton, (buttonState == 0 && enablebuttons));
			}
			if (buttonState != 0)
				Db.Log (i + " " + gameData.Data.GiftCards [i].BeanType.ToString () + " " + buttonState);

		}


		// giftPhaseInProgress is read here, after the delay, not when Show was called. Every
		// branch then sets it true, the reload branch included.
		Run.After (GameParameters.Instance.GUIMovementDuration, () => {
			if(reload){
				def.Resolve();
			}else if (!giftPhaseInProgress) {
				showPanel = true;
				TopTweener.StartTransition ("Enter");
				CenterTweener.StartTransition ("Enter", () => {
					def.Resolve ();
				});	
			}else{
				def.Resolve();
			}

			giftPhaseInProgress = true;
		});

		return def.Promise ();
	}

	/// <summary>
	/// For each card, x holds the anchored y and y holds the z angle. Cards are spaced 30 apart,
	/// ending at -60, and fanned 30 degrees in total; the local side's angles wrap below 360. For 3
	/// local cards the step is -15, giving (0,360), (-30,345) and (-60,330); the remote side gets
	/// 0, 15 and 30. The step uses integer division, so 5 cards step by 7. A single card sits at
	/// (-60,0).
	/// </summary>
	private Vector2[] CalculatePositionsAndRotations(int count, bool isLocal){
		Vector2[] res = new Vector2[count];
		float offset = - 30;
		float angleOffset = count > 1 ? (isLocal ? -30/(count-1) : 30/(count-1)) : 0;

		for (int i = 0; i < res.Length; i++) {
			float pos = -60 - ((count - 1) - i) * offset;
			float angle = angleOffset < 0 ? 360 + i * angleOffset : i * angleOffset;

			res [i] = new Vector2 (pos, angle);
		}

		return res;
	}

	/// <summary>
	/// Ends the gift phase and plays Exit on all four tweeners, so the next Show deals again.
	/// </summary>
	public void Hide(){
		Db.Log ("HIDE GIFTPANEL!!!!");
		MonoBehaviourSingleton<SoundManager>.Instance.Play ("DealCard");
		giftPhaseInProgress = false;
		TopTweener.StartTransition ("Exit");
		CenterTweener.StartTransition ("Exit");

		LocalCardTweener.StartTransition ("Exit");
		RemoteCardTweener.StartTransition ("Exit");
	}

	/// <summary>
	/// Ends the gift phase like Hide but removes only the top and center panels; the card holders
	/// stay on screen.
	/// </summary>
	public void AcceptGift(){
		giftPhaseInProgress = false;

		Db.Log ("HIDE GIFTPANEL!!!!");
		TopTweener.StartTransition ("Exit");
		CenterTweener.StartTransition ("Exit");

		EndTurnButton.instance.Deactivate ();
	}

	/// <summary>
	/// Always removes the given side's holder, and the other side's holder as well when count is
	/// above 3.
	/// </summary>
	public void HideHolder(int count, bool isLocal){
		MonoBehaviourSingleton<SoundManager>.Instance.Play ("DealCard");

		if (isLocal) {
			LocalCardTweener.StartTransition ("Exit");
			if(count > 3)
				RemoteCardTweener.StartTransition ("Exit");
		} else {
			RemoteCardTweener.StartTransition ("Exit");
			if(count > 3)
				LocalCardTweener.StartTransition ("Exit");
		}
	}

	/// <summary>
	/// Reshows in reload mode. The buttons are refreshed, and the promise resolves without the top
	/// and center panels entering. Its result is not waited on here.
	/// </summary>
	public void ReloadChooseGift(Guid giftingPlayerid){
		Show(true, true);
	}

	/// <summary>
	/// Clears every card, then places one pooled card of the given type, undraggable and
	/// gift-marked, in the drop opposite isLocal. This is the same drop AddGift targets for that
	/// side.
	/// </summary>
	public void ReloadOtherGift(bool isLocal, BeanType type){
		Clear ();

		GameObject card =  TrashMan.spawn (Prefabholder.Instance.GetCardPrefab ((int)type));
		Transform drop = isLocal ? RemoteGiftDrop.transform : LocalGiftDrop.transform;

		card.transform.SetParent (drop);
		card.transform.localPosition = new  Vector3 (0, 0, 0);
		card.transform.localRotation = Quaternion.identity;
		card.transform.localScale = Vector3.one;

		RectTransform rt = card.GetComponent<RectTransform> ();

		rt.sizeDelta = new  Vector2 (99.1f, 153.8f);

		rt.anchoredPosition = new Vector2 (80, 38);

		card.GetComponent<CardDragHandler> ().DragTriggerDir = DragTriggerDir.None;
		card.GetComponent<CardDragHandler> ().SetGiftMarker(true);


		MonoBehaviourSingleton<SoundManager>.Instance.Play ("DealCard");
		if (isLocal)
			RemoteCardTweener.StartTransition ("Enter");
		else
			LocalCardTweener.StartTransition ("Enter");
	}

	/// <summary>
	/// Prepares the side opposite the turn: its drop gets a half-transparent placeholder of
	/// giftType. Hand planting and the end-turn button are switched off, and the panels exit. The
	/// promise resolves once that side's holder has entered and the drag rules below are applied.
	/// </summary>
	public Promise SelectGiftPhase(Guid giftingPlayerid, BeanType giftType){
		skipNextShow = false;

		Deferred def = new Deferred ();

		GameData<Game, Player, Statistics> gameData = GameHolderBase<Game,Player,Statistics>.Instance.GetCurrentGameData();
		bool isLocalTurn = IsLeftTurn ();

		Db.Log ("SELECT GIFT "+ isLocalTurn.ToString());

		zfUGUITweener tweenToPlay = isLocalTurn ? RemoteCardTweener : LocalCardTweener;
		CardDropHandler drop = isLocalTurn ? RemoteGiftDrop : LocalGiftDrop;

		MainGameScreenManager.Instance.PlantingFieldManagers [0].DisableHandPlant ();
		MainGameScreenManager.Instance.PlantingFieldManagers [1].DisableHandPlant ();

		EndTurnButton.instance.Deactivate ();

		// The placeholder is a copy of its own, not a pooled card: it loses its drag handler below,
		// and despawning a copy the pool did not hand out destroys it.
		GameObject card =  Instantiate (Prefabholder.Instance.GetCardPrefab ((int)giftType));
		card.transform.SetParent (drop.transform);
		card.transform.localPosition = new  Vector3 (0, 0, 0);
		card.transform.localRotation = Quaternion.identity;
		card.transform.localScale = Vector3.one;

		RectTransform rt = card.GetComponent<RectTransform> ();

		rt.sizeDelta = new  Vector2 (99.1f, 153.8f);

		rt.anchoredPosition = new Vector2 (80, 38);
		card.GetComponent<Image> ().color = new Color (1, 1, 1, 0.5f);

		// Without a CardDragHandler the placeholder cannot be dragged, and GetCardsToPlant
		// despawns such children as leftovers.
		Destroy (card.GetComponent<CardDragHandler> ());


		giftPhaseInProgress = false;

		TopTweener.StartTransition ("Exit");
		CenterTweener.StartTransition ("Exit");
		MonoBehaviourSingleton<SoundManager>.Instance.Play ("DealCard");

		tweenToPlay.StartTransition ("Enter", () => {
			// The dealt cards sit in the turn side's holder, opposite the drop that receives the
			// gift.
			Transform holder = isLocalTurn ? LocalCardHolder : RemoteCardHolder;

			// Dragging is enabled only for a local human gifter, and only for cards of the gifted
			// type in the dealt holder when the gifter drafted them (the turn player); any other
			// gifter gives from the hand. LastIndex records each card's slot so it can return there.
			if(gameData.LocalPlayers.Contains (giftingPlayerid) && !gameData.AiPlayers.Contains (giftingPlayerid)){
				drop.AcceptDrop = true;
				CardSlotsManager.Instance.SelectGiftPhase (giftType);

				MainGameScreenManager.Instance.LastStadium = new Game(gameData.Data);

				for (int i = 0; i < holder.childCount; i++) {
					CardDragHandler dragHandler = holder.GetChild (i).GetComponent<CardDragHandler> ();
					if (dragHandler.CardType == giftType && giftingPlayerid == gameData.Data.TurnPlayer) {
						dragHandler.LastIndex = i;
						dragHandler.HandCard = false;
						dragHandler.DragTriggerDir = DragTriggerDir.Both;
					} else {
						dragHandler.DragTriggerDir = DragTriggerDir.None;
					}
				}
			}else {
				for (int i = 0; i < holder.childCount; i++) {
					CardDragHandler dragHandler = holder.GetChild (i).GetComponent<CardDragHandler> ();
					dragHandler.DragTriggerDir = DragTriggerDir.None;
				}
			}

			def.Resolve();
		});

		return def.Promise ();
	}

	/// <summary>
	/// Picks one card Transform per requested bean type. With 1 card only the two gift drops are
	/// searched, with 2 or 3 only the side's holder, and with 4 or more both. Unmatched types are
	/// logged and left out, so the result can be shorter than cardsToPlant.
	/// </summary>
	public List<Transform> GetCardsToPlant(List<BeanType> cardsToPlant, bool isLocal){
		skipNextShow = false;

		LocalGiftDrop.AcceptDrop = false;
		RemoteGiftDrop.AcceptDrop = false;
		List<Transform> res = new List<Transform>();
		List<Transform> candidates = new List<Transform> ();

		bool haveSpecialCase = cardsToPlant.Count == 1 || cardsToPlant.Count >= 4;

		bool havePlantingSelection = cardsToPlant.Count > 1;

		if (haveSpecialCase) {
			// Drop cards become undraggable and gift-marked before they are offered for planting.
			foreach (Transform card in LocalGiftDrop.transform) {
				if(card.GetComponent<CardDragHandler>() != null){
					card.GetComponent<CardDragHandler> ().DragTriggerDir = DragTriggerDir.None;
					card.GetComponent<CardDragHandler> ().SetGiftMarker (true);
				}
				candidates.Add (card);
			}
			foreach (Transform card in RemoteGiftDrop.transform) {
				if(card.GetComponent<CardDragHandler>() != null){
					card.GetComponent<CardDragHandler> ().DragTriggerDir = DragTriggerDir.None;
					card.GetComponent<CardDragHandler> ().SetGiftMarker (true);
				}
				candidates.Add (card);
			}
		}

		if (havePlantingSelection) {
			if (isLocal) {
				foreach (Transform card in LocalCardHolder) {
					candidates.Add (card);
				}
			} else {
				foreach (Transform card in RemoteCardHolder) {
					candidates.Add (card);
				}
			}
		}

		// The backward scan keeps overwriting cardToPlant, so the lowest-index match wins, and
		// gift drop cards, added first, beat holder cards. Removing each pick keeps duplicates
		// apart: for [A, A] with holder children [B, A, A], the second and then the third child
		// are chosen.
		for (int i = 0; i < cardsToPlant.Count; i++) {
			Transform cardToPlant = null;
			for (int j = candidates.Count - 1; j >= 0; j--) {
				CardDragHandler card = candidates[j].GetComponent<CardDragHandler>();
				// A child without a CardDragHandler, such as SelectGiftPhase's placeholder, is
				// despawned and dropped from the candidates.
				if (card == null) {
					TrashMan.despawn (candidates [j].gameObject);
					candidates.RemoveAt (j);
					continue;
				}if (card.CardType == cardsToPlant [i])
					cardToPlant = candidates[j];
			}
			if (cardToPlant != null) {				
				res.Add (cardToPlant);
				candidates.Remove (cardToPlant);
			} else {
				Db.LogWarning ("COULDN'T FIND " + cardsToPlant [i].ToString ());
			}
		}

		if (res.Count == 0) {
			Db.LogWarning ("COULDN'T FIND ANY CARDS TO PLACE!!!! " + isLocal + " " + cardsToPlant.Count + "/" + candidates.Count + " " + havePlantingSelection + " " + haveSpecialCase);
		}

		return res;
	}

	/// <summary>
	/// Toggles the button at index gifttype. Any raised button is lowered first; a different pick
	/// is then raised and reported to EndTurnButton. With button 2 raised, picking 2 leaves
	/// currentGiftType at -1, while picking 3 lowers 2 and raises 3.
	/// </summary>
	public void GiftSelected(int gifttype){
		if (MainGameScreenManager.Instance.InTutorial) {
			// During the tutorial only the soy bean at step 17 and the stink bean at step 22 are
			// accepted. Every other pick is ignored.
			if (MainGameScreenManager.Instance.TutorialStep != 17 || gifttype != (int)BeanType.SoyBean) {
				if (MainGameScreenManager.Instance.TutorialStep != 22 || gifttype != (int)BeanType.StinkBean) {
					return;
				}
			}
		}if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep == 22) {
			TutorialScreenManager.Instance.Hide ();
		}

		if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep == 17) {
			MainGameScreenManager.Instance.AdvanceTutorial ();
		}

		MonoBehaviourSingleton<SoundManager>.Instance.Play ("Click");

		skipNextShow = false;

		// Once the old button has finished lowering, EndTurnButton re-accepts.
		if(currentGiftType != -1)
			GiftButtons[currentGiftType].AnimatePosition(0, false, true).Done (() => {
				EndTurnButton.Instance.ReAccept();
			});

		if (currentGiftType != gifttype) {
			currentGiftType = gifttype;
			GiftButtons[gifttype].AnimatePosition(1, true, true).Done (() => {
				EndTurnButton.Instance.GiftSelected(gifttype);
			});
		}else {
			currentGiftType = -1;
			// Deselecting switches the end-turn button off only in the upgrade phase.
			if(GiftPanelMode == GiftPanelMode.UpgradePhase)
				EndTurnButton.Instance.Deactivate();
		}
	}

	/// <summary>
	/// Re-fans the side's remaining cards with the deal layout. Each moves in half of
	/// GUIMovementDuration and starts an eighth of that duration after the previous one. With
	/// duration 1 and 3 cards the starts are 0, 0.125 and 0.25, and the promise resolves at 0.5 +
	/// 0.375 = 0.875. An empty holder resolves at once.
	/// </summary>
	public Promise RearrangeCards(bool isLocal){
		Deferred def = new Deferred();
		Transform holder = isLocal ? LocalCardHolder : RemoteCardHolder;

		if (holder.childCount == 0) {
			def.Resolve ();
			return def.Promise ();
		}

		float delay = 0;

		Vector2[] posAndRot = CalculatePositionsAndRotations (holder.childCount, isLocal);

		for (int i = 0; i < holder.childCount; i++) {
			Transform card = holder.GetChild (i);
			Vector2 pos = new Vector2 (0, posAndRot [i].x);
			// The current angle is matched to the target's side of 0. A card above 180, or a target
			// below 180, keeps the target, and any other card gets the target minus 360, so the
			// rotation tween does not spin around the long way.
			Vector3 nuRot = card.localEulerAngles.z > 180 || posAndRot [i].y <= 180 ? Vector3.forward * posAndRot [i].y : Vector3.forward * (posAndRot [i].y - 360);

			// For example, a card at 10 degrees with target 345 gets -15, so it turns 25 degrees
			// instead of 335.
			Go.to (card, GameParameters.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig ().vector2Prop ("anchoredPosition", pos).localEulerAngles(nuRot).setDelay (delay).onIterationStart ((AbstractGoTween tween) => {
				MonoBehaviourSingleton<SoundManager>.Instance.Play ("DealCard");
			}));

			delay += GameParameters.Instance.GUIMovementDuration * 0.5f * 0.25f;
		}

		Run.After (GameParameters.Instance.GUIMovementDuration * 0.5f + delay, () => {
			def.Resolve();
		});

		return def.Promise ();
	}

	/// <summary>
	/// Moves the card into the gift drop opposite the turn side once that side's holder has had
	/// time to enter, spawning the card through CoinManager when it is null. The promise resolves
	/// after DragSuccess completes and the rearrange call is made, without waiting for that
	/// rearrange.
	/// </summary>
	public Promise AddGift(Guid playerId, BeanType cardType, Transform card){
		skipNextShow = false;

		Deferred def = new Deferred ();

		bool isLocalTurn = IsLeftTurn ();

		Db.Log ("---- ADD GIFT ----" + isLocalTurn.ToString());

		Transform targetHolder = isLocalTurn ? RemoteGiftDrop.transform : LocalGiftDrop.transform;


		if (card == null) {
			card = CoinManager.Instance.SpawnCard (cardType);

			Db.Log ("---- CREATE GIFT ----");
		}


		MonoBehaviourSingleton<SoundManager>.Instance.Play ("DealCard");
		if (isLocalTurn)
			RemoteCardTweener.StartTransition ("Enter");
		else
			LocalCardTweener.StartTransition ("Enter");

		Run.After (GameParameters.Instance.GUIMovementDuration, () => {
			// The card's parent is read before the move. A card from either panel holder re-fans
			// the turn side's holder; any other card re-sorts CardSlotsManager's slots.
			bool rearrangeHolder = card.parent == LocalCardHolder || card.parent == RemoteCardHolder;

			CardDragHandler cardDrag = card.GetComponent<CardDragHandler>();
			cardDrag.DragTriggerDir = DragTriggerDir.None;
			cardDrag.SetGiftMarker(true);
			cardDrag.DragSuccess(targetHolder).Done (() => {
				cardDrag.SetGiftMarker(true);
				cardDrag.DragTriggerDir = DragTriggerDir.None;

				if (rearrangeHolder) {
					RearrangeCards (isLocalTurn);
				} else {
					CardSlotsManager.Instance.RearrangeCards ();
				}

				def.Resolve ();
			});
		});

		return def.Promise ();
	}

	/// <summary>
	/// Searches RemoteCardHolder only. A match at exactly index returns at once; otherwise the last
	/// match is returned, or null when there is none or fromHand is true. For children [A, B, A],
	/// type A and index 1, the third child is returned.
	/// </summary>
	public Transform GetGiftCard(bool fromHand, int index, BeanType cardType){
		if (fromHand)
			return null;

		Transform res = null;

		for (int i = 0; i < RemoteCardHolder.childCount; i++) {
			if (RemoteCardHolder.GetChild (i).GetComponent<CardDragHandler> ().CardType == cardType) {
				Db.Log ("Type match");
				if (i == index) {
					Db.Log ("ID match");
					return RemoteCardHolder.GetChild (i);
				}

				res = RemoteCardHolder.GetChild (i);
			}
		}

		return res;
	}

	/// <summary>
	/// True when the left holder's side owns the turn: the turn player is local and not an AI, and
	/// AI is checked only when the game data is local. With two local players and no AI, or with
	/// AlwaysAI set, player one is always left. Because &amp;&amp; binds before ||, AlwaysAI alone
	/// triggers this.
	/// </summary>
	private bool IsLeftTurn(){
		GameData<Game, Player, Statistics> gameData = GameHolderBase<Game,Player,Statistics>.Instance.GetCurrentGameData();

		bool turnIsAI = gameData.IsLocal && gameData.AiPlayers.Contains (gameData.Data.TurnPlayer);
		bool isLocalTurn = gameData.LocalPlayers.Contains (gameData.Data.TurnPlayer) && !turnIsAI;

		if (gameData.LocalPlayers.Count == 2 && gameData.AiPlayers.Count == 0 || AIHolder.Instance.AlwaysAI)
			isLocalTurn = gameData.Data.TurnPlayer == gameData.Data.PlayerOneID;

		return isLocalTurn;
	}

	/// <summary>
	/// Fades the center panel and both card holders between fully shown and hidden over
	/// GUIMovementDuration; the top panel is not touched.
	/// </summary>
	public void TogglePanel(){
		showPanel = !showPanel;

		float alpha = showPanel ? 1 : 0;

		CanvasGroup cg1 = CenterTweener.GetComponent<CanvasGroup> ();
		CanvasGroup cg2 = LocalCardTweener.GetComponent<CanvasGroup> ();
		CanvasGroup cg3 = RemoteCardTweener.GetComponent<CanvasGroup> ();

		Go.to (cg1, GameParameters.Instance.GUIMovementDuration, new GoTweenConfig ().floatProp ("alpha", alpha));
		Go.to (cg2, GameParameters.Instance.GUIMovementDuration, new GoTweenConfig ().floatProp ("alpha", alpha));
		Go.to (cg3, GameParameters.Instance.GUIMovementDuration, new GoTweenConfig ().floatProp ("alpha", alpha));
	}
}

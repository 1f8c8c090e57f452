/*
 * Shows the gift cards a player must place as a fan of up to four cards, deals them in with
 * staggered tweens, and moves them out to a planting field or the discard holder as placements
 * arrive. The panel's own tweener switches among Exit, Enter and Discard states, using Discard
 * while canDiscard is true, that is while more than one gift is waiting; hideTween and
 * bohnusDiscardTween move alongside it. Methods that animate return promises that resolve once
 * their tweens or timers finish, so callers can chain them. lastPlacingPlayer lets AddGiftCards
 * skip redealing for a player whose cards are already shown, as after Reload. The same panel also
 * holds bonus cards taken from CardSlotsManager until they are handed back on completion or
 * cancel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using garvoVo.Logic.BDD.Model;
using UnityEngine.UI;
using _GarvoVoLibs;
using Assets.Scripts.GameScreen;
using Assets.Scripts.Shared;

public class GiftsToPlaceManager : zfMonoBehaviourSingleton<GiftsToPlaceManager>
{
    /// <summary>
    /// Parent of the fanned cards; AddGiftToField, AddGiftToDiscard and RearrangeCards search and
    /// lay out cards in this child order.
    /// </summary>
    [SerializeField]
    private Transform content;
    /// <summary>
    /// Parent of a discarded card until Discard despawns it.
    /// </summary>
    [SerializeField]
    private Transform discard;

    /// <summary>
    /// True while more than one gift waits to be placed; selects the Discard transition over Enter,
    /// and is cleared by Discard, Hide and single-card deals.
    /// </summary>
    private bool canDiscard = false;

	[SerializeField]
	private zfUGUITweener bohnusDiscardTween;
	[SerializeField]
	private zfUGUITweener hideTween;
	[SerializeField]
	private Transform bohnusDiscard;
	[SerializeField]
	private CanvasGroup bohnusDiscardButton;
	[SerializeField]
	private Image darken;

	/// <summary>
	/// World positions of the bonus cards, taken just before they move into the fan; rebuilt on
	/// each AddBohnusCards call.
	/// </summary>
	private List<Vector3> oldPositions;

	/// <summary>
	/// Player whose gifts are shown, or Guid.Empty when none. AddGiftCards also resets it to
	/// Guid.Empty after dealing a single card, so a later call for that player is not skipped.
	/// </summary>
	public Guid lastPlacingPlayer = Guid.Empty; 

	/// <summary>
	/// Visibility flag flipped by TogglePanel; every path that shows the panel sets it true, so the
	/// next toggle fades the panel out.
	/// </summary>
	private bool showPanel = false;

	/// <summary>
	/// Empties every holder, forgets the placing player and sends all three tweeners to Exit, also
	/// fading out the bonus-discard button and the dim overlay.
	/// </summary>
	public void Reset()
	{
		Clear();
		lastPlacingPlayer = Guid.Empty;

		GetComponent<zfUGUITweener>().StartTransition("Exit");
		bohnusDiscardTween.StartTransition("Exit");
        hideTween.StartTransition("Exit");
        ShowDiscardBohnusExtra(false);
		Debug.Log("Reset!!!");
	}

	private void ShowDiscardBohnusExtra(bool show)
	{
		// The button becomes non-interactable whether showing or hiding; AddBohnusCards enables it
		// only after the bonus cards are in place.
		bohnusDiscardButton.interactable = false;
		GoTweenConfig bohnusDiscardButtonConfig = new GoTweenConfig().floatProp("alpha", show ? 1f : 0f);
		Go.to(bohnusDiscardButton, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, bohnusDiscardButtonConfig);
		// The overlay fades to half-transparent black when shown and to fully transparent when
		// hidden.
		GoTweenConfig darkenConfig = new GoTweenConfig().colorProp("color", show ? new Color(0f, 0f, 0f, 0.5f) : new Color(0f, 0f, 0f, 0f));
		Go.to(darken, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, darkenConfig);
	}

	public void Clear()
    {
        // All children are gathered first and despawned afterwards, so no transform is changed
        // while it is being enumerated.
        List<GameObject> toDespawn = new List<GameObject>();
        foreach(Transform child in content)
        {
            toDespawn.Add(child.gameObject);
        }
        foreach(Transform child in discard)
        {
            toDespawn.Add(child.gameObject);
        }
		foreach(Transform child in bohnusDiscard)
		{
			toDespawn.Add(child.gameObject);
		}
        foreach(GameObject go in toDespawn)
        {
            TrashMan.despawn(go);
        }
    }

	/// <summary>
	/// Rebuilds the fan at once from the given list, without dealing tweens: each card is spawned
	/// fresh from the pool and placed straight at its fan slot.
	/// </summary>
	public void UpdateData(List<BeanType> cards, bool isLocal)
	{
        Db.Log("UPDAAAAAATE GIFTS!!!!");

		Vector3[] CardFan = GetCardFan(cards.Count);

		Clear();

        GameData<Game, Player, Statistics> game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

        // With no AI and two local players, both sides share one device, so cards are made
        // draggable even when the update is marked non-local.
        if (!isLocal && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().AiPlayers.Count == 0 && 
			zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().LocalPlayers.Count == 2)
		{
			isLocal = true;
		}

		for (int i = 0; i < cards.Count; i++)
		{
			var card = cards[i];
			var clone = TrashMan.spawn(zfMonoBehaviourSingleton<Prefabholder>.Instance.GetCardPrefab((int)card), Vector3.zero, new Quaternion());
			RectTransform rect = clone.GetComponent<RectTransform>();

			clone.transform.SetParent(content);
			clone.transform.localPosition = new Vector3();
			clone.transform.localRotation = Quaternion.identity;
			clone.transform.localScale = Vector3.one;

			// Position comes from the slot's x and y and rotation from its z; see GetCardFan for
			// the slot values.
			rect.anchoredPosition = new Vector2(CardFan[i].x, CardFan[i].y);
			rect.sizeDelta = new Vector2(99.1f, 153.8f);
			rect.localEulerAngles = Vector3.forward * CardFan[i].z;

			clone.GetComponent<CardDragHandler>().CardIndex = i;
			// Non-local cards can neither be dragged nor catch raycasts.
			clone.GetComponent<CardDragHandler>().DragTriggerDir = isLocal ? DragTriggerDir.Both : DragTriggerDir.None;
            clone.GetComponent<Image>().raycastTarget = isLocal;
            Db.Log("CURRENT GIFT: " + game.Data.CurrentGiftCard.ToString());
            // Unless the first gift may be discarded and the current player is the turn player,
            // the first card gets the marker and every other card has it turned off.
            if(!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.FirstGiftDiscardable ||
                game.Data.CurrentPlayer != game.Data.TurnPlayer)
            {
                clone.GetComponent<CardDragHandler>().SetGiftMarker(i == 0);
            }
			
			clone.name = card.ToString();
		}

		// An empty list hides the panel; otherwise canDiscard decides whether the panel settles in
		// Discard or Enter.
		if(cards.Count == 0)
		{
			Hide();
		}
        else
        {
            if(canDiscard)
            {
                GetComponent<zfUGUITweener>().StartTransition("Discard");
            }
            else
            {
                GetComponent<zfUGUITweener>().StartTransition("Enter");
            }
			hideTween.StartTransition("Enter");

			showPanel = true;
        }
	}

    /// <summary>
    /// Shows the panel for a player whose gift cards are already laid out, and records that player
    /// so a following AddGiftCards for them resolves without dealing again. With two or more cards,
    /// the panel moves to Discard only after Enter has finished.
    /// </summary>
    public void Reload(List<BeanType> cardstoplace, Guid playerId)
    {
        Db.Log("RELOAD SET LASTPLACING PLAYER!!!!!!!");
        lastPlacingPlayer = playerId;
		hideTween.StartTransition("Enter");
		
		if (cardstoplace.Count <= 1)
        {
            canDiscard = false;
            GetComponent<zfUGUITweener>().StartTransition("Enter");
        }
        else
        {
            canDiscard = true;
            GetComponent<zfUGUITweener>().StartTransition("Enter", () =>
            {
                GetComponent<zfUGUITweener>().StartTransition("Discard");
            });
        }

		showPanel = true;

		// The end-turn button stays off while gifts are pending.
		zfMonoBehaviourSingleton<EndTurnButton>.Instance.Deactivate();
    }

	/// <summary>
	/// Deals the cards supplied by GiftPanelManager into the fan and resolves once they have
	/// landed; a call for the player already recorded resolves at once.
	/// </summary>
	public Promises.Promise AddGiftCards(List<BeanType> cardstoplace, Guid playerId, bool isLocal)
	{
        var def = new Promises.Deferred();

        if (playerId == lastPlacingPlayer)
        {
            Db.Log("-------------------------- Last Placing Player --------------------------------");
            def.Resolve();
            return def.Promise();
        }

		Vector3[] CardFan = GetCardFan(cardstoplace.Count);

        Db.Log("----SAVE---");
        // Stores a snapshot of the current game data on MainGameScreenManager before any card
        // moves.
        MainGameScreenManager.instance.LastStadium = new Game(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data) { Copy = false };

        Clear();

		lastPlacingPlayer = playerId;

        if (cardstoplace.Count <= 1)
        {
			// A single card needs no discard choice, so the player is not remembered and the panel
			// is shown right away.
			lastPlacingPlayer = Guid.Empty;
			canDiscard = false;
            GetComponent<zfUGUITweener>().StartTransition("Enter");
			showPanel = true;
        }
        else
        {
            canDiscard = true;
        }

		hideTween.StartTransition("Enter");
        // Cards are fetched and tweened only after the Enter transition ends, so they fly into a
        // panel that is already in place.
        GetComponent<zfUGUITweener>().StartTransition("Enter", () => {


			showPanel = true;

			List<Transform> cards = zfMonoBehaviourSingleton<GiftPanelManager>.Instance.GetCardsToPlant(cardstoplace, isLocal);

			Db.Log(cards.Count + " Cards  " + (content == null) + " " + isLocal);

			float waitTime = 0f;

			for (int i = 0; i < cards.Count; i++)
			{
				if (cards[i] == null)
				{
					Db.Log("Card " + i + " is null..........");
				}

				RectTransform rect = cards[i].GetComponent<RectTransform>();

				cards[i].SetParent(content);

				Vector3 cardrot = Vector3.forward * CardFan[i].z;

				// Picks the target angle that makes the rotation take the short way round.
				// Example: current 350 and target 23 differ by 327, which is more than 180; the
				// current angle is larger, so the target becomes 383 and the card turns 33 degrees
				// instead of -327.
				if (Mathf.Abs((rect.localEulerAngles.z % 360) - (CardFan[i].z % 360)) > 180)
				{
					if ((rect.localEulerAngles.z % 360) < (CardFan[i].z % 360))
					{
						cardrot = Vector3.forward * (CardFan[i].z - 360);
					}
					else
					{
						cardrot = Vector3.forward * (CardFan[i].z + 360);
					}
				}

				Db.Log("Add Gift " + rect.localEulerAngles.z + " --> " + cardrot.z);

				Go.to(rect, zfMonoBehaviourSingleton<ParameterHolder>.instance.GUIMovementDuration, new GoTweenConfig()
					.vector2Prop("anchoredPosition", new Vector2(CardFan[i].x, CardFan[i].y))
					.localEulerAngles(cardrot)
					.setDelay(waitTime)
					.onIterationStart(tween =>
					{
						MonoBehaviourSingleton<SoundManager>.Instance.Play("DealCard");
					})
					.onComplete(tween =>
					{
						Db.Log("Add Gift Complete");
					})
				);
				// Each card starts half a movement duration after the one before. With a duration
				// of 0.4 and four cards, the delays are 0, 0.2, 0.4 and 0.6, waitTime ends at 0.8,
				// and the finishing callback runs at 1.2, after the last tween has ended at 1.0.
				waitTime += zfMonoBehaviourSingleton<ParameterHolder>.instance.GUIMovementDuration * 0.5f;
			}

			if (cards.Count > 0)
			{
				// The GiftPanelManager holder is hidden and the Discard state entered only once
				// every card is in place.
				Run.After(waitTime + zfMonoBehaviourSingleton<ParameterHolder>.instance.GUIMovementDuration, () => 
				{ 
                    Db.Log("----GiftsAdded---");
					zfMonoBehaviourSingleton<GiftPanelManager>.Instance.HideHolder(cardstoplace.Count, isLocal);
					if (canDiscard)
					{
						GetComponent<zfUGUITweener>().StartTransition("Discard");
					}
                    def.Resolve();
				});
			}
			else
			{
				def.Resolve();
			}
		});

        return def.Promise();
	}

	/// <summary>
	/// Waits two movement durations before looking for the card, so that earlier fan animations
	/// have finished. The first fan card with a matching type is used; duplicates of a
	/// type are taken from the left.
	/// </summary>
	public Promises.Promise AddGiftToField(BeanType cardType, int fieldIndex, Guid playerId)
	{
		Promises.Deferred def = new Promises.Deferred();

		// The left player's cards go to the first planting field manager, the other player's to
		// the second.
		PlantingFieldManager plantingField = MainGameScreenManager.Instance.IsLeftPlayer(playerId) ? MainGameScreenManager.instance.PlantingFieldManagers[0] : MainGameScreenManager.instance.PlantingFieldManagers[1];

        Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 2, () =>
		{
			bool found = false;
			Transform card = null;

			for (int i = 0; i < content.childCount; i++)
			{
				if (!found && cardType == content.GetChild(i).GetComponent<CardDragHandler>().CardType)
				{
					found = true;
					card = content.GetChild(i);
				}
			}

			if (found)
			{
				// Once the card is on the field, an empty fan hides the panel; otherwise the
				// remaining cards close the gap through RearrangeCards before the promise
				// resolves.
				plantingField.AddCardToField(card, fieldIndex).Done(() => {
					if (content.childCount == 0)
					{
						Hide();
					}
                    RearrangeCards().Done(() => {
                        def.Resolve();
                    });
                });
			}
			else
			{
				// When no card matches, the promise still resolves so chained calls carry on.
				if (content.childCount == 0)
				{
					Hide();
				}
				Db.Log("SOMETHING WENT WROOOOOOOONG!!!!!!");
                def.Resolve();
			}
		});

		return def.Promise();
	}

    public Promises.Promise AddGiftToDiscard(BeanType cardType, Guid playerId)
    {
        Promises.Deferred def = new Promises.Deferred();

        // Waits one movement duration, half the delay AddGiftToField uses, then takes the first
        // matching card from the left.
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, () =>
        {
            bool found = false;
            Transform card = null;

            for (int i = 0; i < content.childCount; i++)
            {
                if (!found && cardType == content.GetChild(i).GetComponent<CardDragHandler>().CardType)
                {
                    found = true;
                    card = content.GetChild(i);
                }
            }

            if (found)
            {
                CardDragHandler handler = card.GetComponent<CardDragHandler>();
                // The card moves to the movement layer so it draws above other UI while it flies
                // to the discard holder.
                card.transform.SetParent(MovementLayerManager.Instance.transform);
                handler.DragSuccess(discard).Done(() =>
                {
                    // Discard clears canDiscard and schedules the despawn; the panel hides here if
                    // no cards are left.
                    Discard(card.gameObject);
                    if (content.childCount == 0)
                    {
                        Hide();
                    }
                    def.Resolve();
                });
            }
            else
            {
                Db.Log("SOMETHING WENT WROOOOOOOONG!!!!!!");
                if (content.childCount == 0)
                {
                    Hide();
                }
                def.Resolve();
            }
        });

        return def.Promise();
    }

	public void Discard(GameObject card)
	{
        Db.Log("--- DISCARD ---");
		// Only one discard is allowed, so the panel drops back from Discard to Enter, and the card
		// is despawned once that transition ends, unless a redraw has meanwhile taken it back
		// from the pool for another gift.
		canDiscard = false;
		GetComponent<zfUGUITweener>().StartTransition("Enter", () => {
			if (card.transform.parent == discard)
			{
				TrashMan.despawn(card);
			}
		});
	}

	/// <summary>
	/// Returns x positions centred on 247, stepping 110 to the left per card and starting from the
	/// rightmost. For three cards widthHalf is 110, which gives 357, 247 and 137.
	/// </summary>
	private float[] GetPositions(int count)
	{
		float maxPositionX = 247f;
		float spacing = 110f;

		float widthHalf = 55 * (count - 1);

		float[] FanPositions = new float[count];

		for (int i = 0; i < count; i++)
		{
			FanPositions[i] = maxPositionX + widthHalf - (spacing * i);
		}
		return FanPositions;
	}

	/// <summary>
	/// Returns one slot per card as x, y and z rotation in degrees, for fans of one to four cards.
	/// In the three- and four-card fans the outer cards sit 8 lower and tilt 23 degrees outward (23
	/// and 337). Any other count leaves every entry at Vector3.zero, and a count of 0 gives an
	/// empty array.
	/// </summary>
	private Vector3[] GetCardFan(int count)
	{
		Vector3[] CardFan = new Vector3[count];

		switch (count)
		{
            case 4:
				CardFan[0] = new Vector3(55f, -8f, 23f);
				CardFan[1] = new Vector3(85f, 0f, 8f);
				CardFan[2] = new Vector3(115f, 0f, 352f);
				CardFan[3] = new Vector3(145f, -8f, 337f);
				break;
            case 3:
                CardFan[0] = new Vector3(55f, -8f, 23f);
                CardFan[1] = new Vector3(100f, 0f, 0f);
                CardFan[2] = new Vector3(145f, -8f, 337f);
				break;
            case 2:
                CardFan[0] = new Vector3(65f, 0f, 8f);
                CardFan[1] = new Vector3(135f, 0f, 352f);
				break;
            case 1:
                CardFan[0] = new Vector3(100f, 0f, 0f);
				break;
		}
		return CardFan;
	}

	public void Hide()
	{
		// Hiding the panel during tutorial step 25 moves the tutorial on.
		if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep == 25)
		{
			MainGameScreenManager.Instance.AdvanceTutorial();
		}

		canDiscard = false;
        GetComponent<zfUGUITweener>().StartTransition("Exit");
		hideTween.StartTransition("Exit");
	}

    /// <summary>
    /// Lays the cards still in content onto the fan for their new count, turning them the short way
    /// round as AddGiftCards does. Each moving card tweens for half a movement duration, but the
    /// promise resolves only after a full one; an empty content resolves at once.
    /// </summary>
    public Promises.Promise RearrangeCards()
    {
        Promises.Deferred def = new Promises.Deferred();

        if(content.childCount == 0)
        {
            def.Resolve();
        }
        else
        {
            Vector3[] CardFan = GetCardFan(content.childCount);

            for (int i = 0; i < content.childCount; i++)
            {
                Transform card = content.GetChild(i);
                
                Vector2 cardpos = new Vector2(CardFan[i].x, CardFan[i].y);
                Vector3 cardrot = Vector3.forward * CardFan[i].z;

                if (Mathf.Abs((card.localEulerAngles.z % 360) - (CardFan[i].z % 360)) > 180)
                {
                    if ((card.localEulerAngles.z % 360) < (CardFan[i].z % 360))
                    {
                        cardrot = Vector3.forward * (CardFan[i].z - 360);
                    }
                    else
                    {
                        cardrot = Vector3.forward * (CardFan[i].z + 360);
                    }
                }

                Db.Log("Rearrange Gift " + card.localEulerAngles.z + " --> " + cardrot.z);

                // Dragging is blocked while the card moves and is re-enabled when its tween
                // completes. A card that needs no tween can be dragged at once.
                card.GetComponent<CardDragHandler>().DragTriggerDir = DragTriggerDir.None;
                if (card.GetComponent<RectTransform>().anchoredPosition != cardpos || card.localEulerAngles !=  cardrot)
                {
                    Go.to(card, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig()
                        .vector2Prop("anchoredPosition", cardpos)
                        .localEulerAngles(cardrot)
						.onComplete(tween =>
						{
							card.GetComponent<CardDragHandler>().DragTriggerDir = DragTriggerDir.Both;
						})
                    );
                }
                else
                {
                    card.GetComponent<CardDragHandler>().DragTriggerDir = DragTriggerDir.Both;
                }
            }
            Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, () => {
                def.Resolve();
            });
        }
        return def.Promise();
    }

	/// <summary>
	/// Once Enter ends, moves the bonus cards from CardSlotsManager into the fan, blocks planting
	/// on both fields and dims the screen. Dragging and the discard button are enabled only after
	/// the bonus-discard tween has entered.
	/// </summary>
	public Promises.Promise AddBohnusCards()
	{
		Promises.Deferred def = new Promises.Deferred();
        Clear();

		HarvestDragManager.Instance.SetHarvestPulse(false);
		GetComponent<zfUGUITweener>().StartTransition("Enter", () => {
			
			showPanel = true;

			MainGameScreenManager.Instance.PlantingFieldManagers[0].BlockPlanting();
			MainGameScreenManager.Instance.PlantingFieldManagers[1].BlockPlanting();
			ShowDiscardBohnusExtra(true);

			List<Transform> cards = CardSlotsManager.Instance.GetBohnusCards();

			Vector3[] CardFan = GetCardFan(cards.Count);

			oldPositions = new List<Vector3>();

			for (int i = 0; i < cards.Count; i++)
			{
				RectTransform rect = cards[i].GetComponent<RectTransform>();

				cards[i].SetParent(content);
				// Each card is moved to the front, so content ends up in reverse list order, while
				// CardIndex below follows list order.
				cards[i].SetAsFirstSibling();
				oldPositions.Add(cards[i].position);

				Vector3 cardrot = Vector3.forward * CardFan[i].z;

				if (Mathf.Abs((rect.localEulerAngles.z % 360) - (CardFan[i].z % 360)) > 180)
				{
					if ((rect.localEulerAngles.z % 360) < (CardFan[i].z % 360))
					{
						cardrot = Vector3.forward * (CardFan[i].z - 360);
					}
					else
					{
						cardrot = Vector3.forward * (CardFan[i].z + 360);
					}
				}

				Go.to(rect, zfMonoBehaviourSingleton<ParameterHolder>.instance.GUIMovementDuration * 0.75f, new GoTweenConfig()
					.vector2Prop("anchoredPosition", new Vector2(CardFan[i].x, CardFan[i].y))
					.localEulerAngles(cardrot)
				);
			}

			if (cards.Count > 0)
			{
				Run.After(zfMonoBehaviourSingleton<ParameterHolder>.instance.GUIMovementDuration * 0.75f, () => {
                    bohnusDiscardTween.StartTransition("Enter", () =>
                    {
						for (int i = 0; i < cards.Count; i++)
						{
							var drag = cards[i].gameObject.GetComponent<CardDragHandler>();
							if (drag == null)
							{
								// A bonus card may lack a drag handler, so one is added when
								// needed.
								drag = cards[i].gameObject.AddComponent<CardDragHandler>();
							}
							drag.CardIndex = i;
							drag.DragTriggerDir = DragTriggerDir.Both;
						}

						bohnusDiscardButton.interactable = true;
						def.Resolve();
					});                    
                });
            }
			else
			{
				// With no bonus cards, the button is enabled at once.
				bohnusDiscardButton.interactable = true;
				def.Resolve();
			}
        });

		return def.Promise();
	}
    
    /// <summary>
    /// After the bonus-discard tween exits, hides the overlay and hands every card still in content
    /// back to CardSlotsManager with dragging off; the promise resolves once CardSlotsManager has
    /// rearranged them.
    /// </summary>
    public Promises.Promise CompleteBohnusDiscard()
    {
        Promises.Deferred def = new Promises.Deferred();
		bohnusDiscardTween.StartTransition("Exit", () =>
		{
			ShowDiscardBohnusExtra(false);

			// Walking from the last child down keeps the indices valid if AddBohnusCard moves the
			// child out of content.
			for (int i = content.childCount - 1; i >= 0; i--)
			{
				Transform child = content.GetChild(i);
				child.GetComponent<CardDragHandler>().DragTriggerDir = DragTriggerDir.None;
				CardSlotsManager.Instance.AddBohnusCard(child);
			}
            GetComponent<zfUGUITweener>().StartTransition("Exit");
            CardSlotsManager.Instance.RearrangeBohnusCards().Done(() =>
            {
                def.Resolve();
            });
        });

        return def.Promise();
    }

	public void CancelBohnusDiscard()
	{
		// During the tutorial, any cancel advances it, whatever the current step.
		if (MainGameScreenManager.Instance.InTutorial)
		{
			MainGameScreenManager.Instance.AdvanceTutorial();
		}

		MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        // The request with -1 is sent for the current player only after the cards are back in
        // their slots.
        CompleteBohnusDiscard().Done(() => {
            MessageManager.Instance.RequestCompleteInteger(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.CurrentPlayer, -1);
        });
	}

	/// <summary>
	/// Only fades the CanvasGroup alpha; interactivity and the tweeners' states stay as they are.
	/// </summary>
	public void TogglePanel()
	{
		showPanel = !showPanel;
		float alpha = showPanel ? 1f : 0f;
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		Go.to(canvasGroup, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().floatProp("alpha", alpha));
    }
}

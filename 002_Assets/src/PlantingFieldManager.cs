/*
 * Drives one player's three bean fields on the game screen. It spawns card views from the player
 * model, enables drop targets for hand planting, sends plant and evaluate requests to the message
 * manager, and animates harvests and bonus highlights. Each field's CardDropHandler is pointed
 * back at this manager before use. Animated operations return promises that resolve when their
 * tweens end, so callers can chain them. blockHarvest is set when an evaluation request goes out
 * and cleared when HarvestField finishes, which stops CheckSafeRule from allowing another
 * evaluation in between.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;
using garvoVo.Logic.BDD.Controller;
using System;
using _GarvoVoLibs;

/// <summary>
/// Planting field manager handles instances of bean cards in planting field
/// </summary>
public class PlantingFieldManager : MonoBehaviour
{

    /// <summary>
    /// True if the the player, representing this particular instance, is the local player
    /// </summary>
    public bool isLocal;

    /// <summary>
    /// Indexed 0 to 2. Every loop here assumes exactly three entries.
    /// </summary>
    [SerializeField]
    private Transform[] Fields;

    [SerializeField]
    private HarvestDragManager harvest;

    /// <summary>
    /// Set by SetupPlayer from UpdateData and HandPlantingInteraction. Used for plant requests and
    /// for the CheckHarvest call after a harvest.
    /// </summary>
    private Guid playerId;

    /// <summary>
    /// Enables harvesting only when the given player is current, is local and has at least one
    /// non-empty field. It only ever sets Interactable to true, never false.
    /// </summary>
    public void CheckHarvest(Guid playerId)
    {
        
        var currentGame = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

        var hasCards = false;

        for (int i = 0; i < 3; i++)
        {
            if(currentGame.Data.CurrentPlayer == playerId && currentGame.Data.Players[playerId].Fields[i].Count > 0 && currentGame.LocalPlayers.Contains(playerId))
            {
                hasCards = true;
            }
        }
        if (hasCards)
        {
            harvest.Interactable = true;
        }
    }


    public void UpdateData(Player player)
    {
        
        // Existing card views are despawned first, so rebuilding does not duplicate cards.
        Clear();
        SetupPlayer(player.Id);

        var currentGame = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

        var hasCards = false;

        for (int i = 0; i < 3; i++)
        {
            Fields[i].GetComponent<CardDropHandler>().Manager = this;
            foreach (var bean in player.Fields[i])
            {
                // The bean value, cast to int, indexes the card prefab array. Cards come from the
                // TrashMan pool and are reset to the field's origin.
                var card = TrashMan.spawn(zfMonoBehaviourSingleton<Prefabholder>.Instance.GetCardPrefab((int)bean));
                card.transform.SetParent(Fields[i]);
                card.transform.localPosition = Vector3.zero;
                card.transform.localRotation = Quaternion.identity;
                card.transform.localScale = Vector3.one;
                // Field cards get a fixed size, and dragging is turned off for them.
                card.GetComponent<RectTransform>().sizeDelta = new Vector2(139.4f, 216.3f);
                card.name = bean.ToString();
                card.GetComponent<CardDragHandler>().DragTriggerDir = DragTriggerDir.None;
            }
            if (currentGame.Data.CurrentPlayer == player.Id && player.Fields[i].Count > 0 && currentGame.LocalPlayers.Contains(player.Id))
            {
                hasCards = true;
            }

            // MaximumChildren only ever grows to the largest field seen. For example, fields of 2,
            // 5 and 3 cards raise it to 5 if it was lower.
            if(player.Fields[i].Count > MainGameScreenManager.Instance.MaximumChildren)
            {
                MainGameScreenManager.Instance.MaximumChildren = player.Fields[i].Count;
            }
        }
        if (hasCards)
        {
            harvest.Interactable = true;
        }
    }

    /// <summary>
    /// Pulses cards cardIndex to cardIndex + amount - 1, staggered by a quarter of
    /// GUIMovementDuration. With a duration of 1, cardIndex 1 and amount 3, cards start at 0, 0.25
    /// and 0.5 s, delay ends at 0.75, and the promise resolves 1.75 s after the initial 0.1 s wait.
    /// </summary>
    public Promise HighlightBohnusTrigger(int fieldIndex, int cardIndex,int amount)
    {
        var def = new Deferred();
        var field = Fields[fieldIndex];
        float delay = 0;
        Run.After(0.1f, () =>
        {
            // If the field holds too few cards, no tween runs, but the promise still resolves
            // after GUIMovementDuration.
            if (field.childCount >= amount + cardIndex)
            {
                for (int i = cardIndex; i < cardIndex + amount; i++)
                {
                    if (i >= field.childCount)
                    {
                        Db.Log("!!! Highlight went wrong !!! " + i + " / " + field.childCount + " - " + cardIndex + " " + amount);
                    }
                    else
                    {
                        var card = field.GetChild(i);
                        var cfg = new GoTweenConfig().setDelay(delay).scale(1.1f).setEaseType(GoEaseType.ExpoOut).onComplete((t) =>
                        {
                            var cfg2 = new GoTweenConfig().scale(1).setEaseType(GoEaseType.ExpoIn);
                            Go.to(card, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, cfg2);
                        });
                        Go.to(card, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, cfg);

                        delay += zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.25f;

                    }

                }
            }
            else
            {
                Db.Log("NOFX!!!!!!!!!!!!!!!!!!");
            }

            // Scheduled after the loop, so that delay holds the last card's stagger.
            Run.After(delay + zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, () =>
            {
                def.Resolve();
            });
        });
        
        return def.Promise();
    }

    // Clears all cards from the field
    public void Clear()
    {
        // Children are gathered into a list before despawning, so the loops do not enumerate a
        // transform while its children change.
        var cardList = new System.Collections.Generic.List<GameObject>();
        foreach (Transform child in Fields[0])
        {
            cardList.Add(child.gameObject);
        }

        foreach (Transform child in Fields[1])
        {
            cardList.Add(child.gameObject);
        }

        foreach (Transform child in Fields[2])
        {
            cardList.Add(child.gameObject);
        }

        foreach (var go in cardList)
        {
            TrashMan.despawn(go);
        }
    }

    public void SetupPlayer(Guid playerID)
    {
        playerId = playerID;
    }

    public void HandPlantingInteraction(Player player, BeanType cardType = BeanType.None)
    {
        // Without a hand card and no explicit type, BeanType.None is tested against the fields; an
        // explicit type overrides the hand's first card.
        var playCard = cardType;
        if (player.Hand.Count > 0)
        {
            playCard = player.Hand[0];
            if (cardType != BeanType.None)
                playCard = cardType;
        }
        SetupPlayer(player.Id);
        var foundDrop = false;
        for (int i = 0; i < 3; i++)
        {
            Fields[i].GetComponent<CardDropHandler>().Manager = this;
            // Drops are enabled only on fields that accept the card. If none accepts it, the
            // harvest control pulses.
            if (CardController.CanPlantCard(player.Fields[i], playCard))
            {
                Fields[i].GetComponent<CardDropHandler>().ActivateDrop();
                foundDrop = true;
            }
            else
            {
                Fields[i].GetComponent<CardDropHandler>().DeactivateDrop();
            }
        }

        HarvestDragManager.Instance.SetHarvestPulse(!foundDrop);
    }

    public void BlockPlanting()
    {
        for (int i = 0; i < 3; i++)
        {
            Fields[i].GetComponent<CardDropHandler>().Manager = this;
            Fields[i].GetComponent<CardDropHandler>().DeactivateDrop();
        }
    }

    /// <summary>
    /// All drops are disabled before the request is sent, so no second placement is possible until
    /// HandPlantingInteraction enables them again.
    /// </summary>
    public void HandPlantingFieldClicked(int index)
    {
        for (int i = 0; i < 3; i++)
        {
            Fields[i].GetComponent<CardDropHandler>().Manager = this;
            Fields[i].GetComponent<CardDropHandler>().DeactivateDrop();
        }

        zfMonoBehaviourSingleton<MessageManager>.Instance.RequestPlaceHandPlant(playerId, index);
    }

    /// <summary>
    /// A field with more than one card can be evaluated. A single-card or empty field can be
    /// evaluated only when all three fields hold exactly one card. Counts 1,1,1 allow any index;
    /// counts 1,3,0 allow index 1 but refuse index 0. The test reads view child counts, and
    /// blockHarvest vetoes both cases.
    /// </summary>
    public bool CheckSafeRule(int index)
    {
        if(Fields[index].childCount > 1)
        {
            return !blockHarvest;
        }

        for (int i = 0; i < 3; i++)
        {
            if(Fields[i].childCount != 1)
            {
                return false;
            }
        }

        return !blockHarvest;
    }

    public void DisableHandPlant()
    {
        for (int i = 0; i < 3; i++)
        {
            Fields[i].GetComponent<CardDropHandler>().Manager = this;
            Fields[i].GetComponent<CardDropHandler>().DeactivateDrop();
        }
    }

    bool blockHarvest = false;

    public bool EvaluateFieldClicked(int index)
    {
        // Fields can only be evaluated in the hand-planting or gift-planting phase.
        if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.GamePhase != GamePhase.HandPlantingPhase &&
            zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.GamePhase != GamePhase.GiftPlantingPhase)
        {
            return false;
        }
        if (CheckSafeRule(index))
        {
            // Set before the request and cleared at the end of HarvestField, so a second
            // evaluation is refused in between.
            blockHarvest = true;
            zfMonoBehaviourSingleton<MessageManager>.Instance.RequestEvaluateField(
                zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.CurrentPlayer, index);
            return true;
        }
        return false;
    }
    public bool IsPlayersField(Guid playerId)
    {
        return playerId == this.playerId;
    }

    /// <summary>
    /// Blocks dragging and stops the harvest pulse. After an eighth of GUIMovementDuration it
    /// gathers the field's cards onto the first card, shrinks and despawns them, and plays the coin
    /// explosion. When the explosion finishes, it restores the layout, clears blockHarvest,
    /// rechecks harvesting, unblocks dragging and resolves.
    /// </summary>
    public Promise HarvestField(Guid playerID, int fieldIndex, int score, bool isLocal)
    {
        var def = new Deferred();
        CardDragHandler.blockDrag = true;
        zfMonoBehaviourSingleton<HarvestDragManager>.Instance.SetHarvestPulse(false);

        Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration* 0.125f, () =>
        {
            VerticalLayoutGroup layout = Fields[fieldIndex].GetComponent<VerticalLayoutGroup>();
            var count = Fields[fieldIndex].childCount;

            Db.Log("Harvest field with " + count + " Beans. Score " + score);
            // The layout group is disabled so it does not snap the cards back while their anchored
            // positions are tweened.
            layout.enabled = false;
            // Precondition: the field holds at least one card, because the first card's position
            // is the gather point.
            var anchor = Fields[fieldIndex].GetChild(0).GetComponent<RectTransform>().anchoredPosition;


            MainGameScreenManager.Instance.ScrollUp(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f);
            for (int i = 0; i < count; i++)
            {
                var child = Fields[fieldIndex].GetChild(i);
                var rectChild = child.GetComponent<RectTransform>();

                var tweenSettings = new GoTweenConfig()
                .vector2Prop("anchoredPosition", anchor);
                Go.to(rectChild, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, tweenSettings);
            }


            Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration* 0.5f, () =>
            {
                for (int i = 0; i < count; i++)
                {
                    // Children are still read by the captured count. Despawning happens only when
                    // each scale tween completes, so the indices stay valid through this loop.
                    var child = Fields[fieldIndex].GetChild(i);
                    var rectChild = child.GetComponent<RectTransform>();

                    var tweenSettings = new GoTweenConfig()
                    .scale(0)
                    .onComplete((tween) =>
                    {
                        TrashMan.despawn(child.gameObject);
                    });
                    Go.to(child, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, tweenSettings);

                }

                zfMonoBehaviourSingleton<CoinManager>.Instance.CoinExplosion(score, 0, Fields[fieldIndex], isLocal, () =>
                 {
                     MainGameScreenManager.Instance.AddScore(isLocal, 100);
                 }
                 , null, Vector3.up * -3).Done(() =>
                 {
                     layout.enabled = true;
                     blockHarvest = false;
                     CheckHarvest(playerId);

                     Debug.Log("Done with Harvest");
                     CardDragHandler.blockDrag = false;
                     def.Resolve();
                 });
            });
        });

        return def.Promise();
    }

    /// <summary>
    /// Waits one GUIMovementDuration, spawns the card through CoinManager, then plays its
    /// drag-success animation into the field.
    /// </summary>
    public Promise AddRemoteCardToField(BeanType cardType, int fieldIndex)
    {
        var def = new Deferred();

        Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, () =>
        {
            var card = zfMonoBehaviourSingleton<CoinManager>.Instance.SpawnCard(cardType);
            AddCardToField(card, fieldIndex).Done(() =>
               {
                   def.Resolve();
               });
        });

        return def.Promise();
    }

    public Promise AddCardToField(Transform card, int fieldIndex)
    {
        var def = new Deferred();

        Transform fieldTransform = Fields[fieldIndex];
        var drag = card.GetComponent<CardDragHandler>();

        // The card must carry a CardDragHandler. Its DragSuccess promise drives this one.
        drag.DragSuccess(fieldTransform).Done(() =>
        {
            def.Resolve();
        });

        return def.Promise();
    }
}

/*
 * Lays out the shown hand of bean cards and the Bohnus cards as pooled UI objects under three slot
 * transforms. The first two hand cards sit in ActiveCardSlot, the rest in CardSlot, and Bohnus
 * cards in BohnusSlot. Cards are spawned and despawned through TrashMan, placed by
 * anchoredPosition and moved with Go tweens. The dealing and rearranging methods return promises
 * that resolve after fixed delays through Run.After. Each new card is made first sibling, so child
 * order is the reverse of hand order, and several methods convert between the two by counting from
 * the last child. holdCards and lastPlayerID record whether the hand is already built and whose
 * Bohnus cards are shown.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;
using UnityEngine;

public class CardSlotsManager : zfMonoBehaviourSingleton<CardSlotsManager>
{

    [SerializeField]
    private Transform CardSlot;
    [SerializeField]
    private Transform ActiveCardSlot;
    [SerializeField]
    private Transform BohnusSlot;
    /// <summary>
    /// Set once SetData has built the hand; while it is set, SetData only recomputes drag
    /// directions instead of respawning cards. ClearCards and RearrangeCards clear it.
    /// </summary>
    private bool holdCards;

    /// <summary>
    /// Id of the player whose Bohnus cards are shown. SetData repaints the Bohnus slot only when
    /// this changes, and Clear(true) resets it to Guid.Empty so the next player always counts as
    /// new.
    /// </summary>
    private Guid lastPlayerID;

    /// <summary>
    /// Clears everything, deals the hand, then deals the Bohnus cards. The promise resolves only
    /// when the Bohnus deal, including its extra wait, is done.
    /// </summary>
    public Promise InitData(Player player)
    {
        var deferred = new Deferred();
        Clear(true);

        // Recorded here so a later SetData for the same player does not repaint the Bohnus cards
        // being dealt.
        lastPlayerID = player.Id;

        DrawCards(player.Hand).Done(
            delegate {
                DrawBohnusCards(player.BohnusCardsHand)
                    .Done(delegate { deferred.Resolve(); });
            });

        return deferred.Promise();
    }

    /// <summary>
    /// On the first call after a clear, builds the hand instantly with no animation. Later calls
    /// leave the cards where they are and only recompute which card may be dragged.
    /// </summary>
    public void SetData(Player player)
    {
        var gameData = GameHolder.Instance.GetCurrentGameData(); // hole das aktuelle Spiel
        if (!holdCards)
        {

            ClearCards();


            //Now calculate all the positions of the cards
            float[] xPos = CalculatePositions(player.Hand.Count);


            for (int i = 0; i < player.Hand.Count; i++)
            {
                // Only hand card 0 can be dragged, and only when a local player is current, the
                // phase is hand planting and fewer than two cards were planted; with CardsPlanted
                // at 2 every card stays locked.
                bool active = i == 0 &&
                              gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer) &&
                              gameData.Data.GamePhase == GamePhase.HandPlantingPhase &&
                              gameData.Data.CardsPlanted < 2;

                // Hand cards 0 and 1 go to ActiveCardSlot and the rest to CardSlot, matching the
                // positions from CalculatePositions.
                AddCard(
                    (int)player.Hand[i],
                    i < 2 ? ActiveCardSlot : CardSlot,
                    xPos[i],
                    active,
                    player.Hand[i].ToString());
            }
            holdCards = true;
        }
        else
        {
            // All cards are locked first; then the front card is unlocked under the same
            // conditions as in the rebuild path.
            ResetCards();
            if (ActiveCardSlot.childCount > 0 &&
                gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer) &&
                gameData.Data.GamePhase == GamePhase.HandPlantingPhase &&
                gameData.Data.CardsPlanted < 2)
            {
                // The last child is hand card 0 because each card was inserted as first sibling.
                // It gets DragTriggerDir.Both here, whereas the rebuild path gives it Up.
                ActiveCardSlot.GetChild(ActiveCardSlot.childCount - 1).GetComponent<CardDragHandler>().DragTriggerDir = DragTriggerDir.Both;
            }
        }

        //Update Bohnus cards
        if (lastPlayerID != (player.Id))
        {
            lastPlayerID = player.Id;
            RefreshBohnus(player);
        }
    }

    /// <summary>
    /// Despawns every Bohnus card object and spawns fresh ones for the player's Bohnus hand, with
    /// no animation. The children are copied to a list first so the loop does not walk a child list
    /// that despawning changes.
    /// </summary>
    public void RefreshBohnus(Player player)
    {
        var bohnusList = new List<GameObject>();
        foreach (Transform t in BohnusSlot)
        {
            bohnusList.Add(t.gameObject);
        }

        //Remove all Bohnus cards
        foreach (GameObject card in bohnusList)
        {
            TrashMan.despawn(card);
        }

        //Update Bohnus Cards
        float[] xPos = CalculateBohnusPositions(player.BohnusCardsHand.Count);

        for (int i = 0; i < player.BohnusCardsHand.Count; i++)
        {
            GameObject card = TrashMan.spawn(Prefabholder.Instance.GetBohnusPrefab(player.BohnusCardsHand[i].Id));

            card.GetComponent<RectTransform>().sizeDelta = new Vector2(99.1f, 153.8f);
            card.transform.SetParent(BohnusSlot);
            card.transform.localPosition = new Vector3();
            card.transform.localRotation = Quaternion.identity;
            card.transform.localScale = Vector3.one;
            card.transform.SetAsFirstSibling();

            // Positions are taken by hand index; because each card becomes first sibling, the
            // hand's first card ends up as the last child.
            card.GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos[i], 0);
            card.name = "Bohnus_" + player.BohnusCardsHand[i].Id;


            card.GetComponent<BohnusDiscard>().Active = false;
        }
    }

    /// <summary>
    /// Returns the children from last to first, which is hand order because cards are inserted as
    /// first sibling.
    /// </summary>
    public List<Transform> GetBohnusCards()
    {
        var tempList = new List<Transform>();
        for (int i = BohnusSlot.childCount - 1; i >= 0; i--)
        {
            tempList.Add(BohnusSlot.GetChild(i));
        }

        return tempList;
    }

    /// <summary>
    /// Tweens each Bohnus card to a fixed raised spot over 0.75 of GUIMovementDuration and resolves
    /// after that same time; with no cards it resolves at once.
    /// </summary>
    public Promise HighlightBohnusCards()
    {
        var deferred = new Deferred();
        if (BohnusSlot.childCount == 0)
        {
            deferred.Resolve();
        }
        else
        {
            // Positions exist only for one to three cards; for any other count every entry stays
            // at (0, 0).
            Vector2[] xPos = CalculateBohnusHighlightPositions(BohnusSlot.childCount);
            for (int i = 0; i < BohnusSlot.childCount; i++)
            {
                Transform card = BohnusSlot.GetChild(i);
                Vector2 targetValue = xPos[i];

                Go.to(card, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.75f, new GoTweenConfig()
                                                                                                                .vector2Prop("anchoredPosition", targetValue));
            }
            Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.75f,
                      () => deferred.Resolve());
        }
        return deferred.Promise();
    }

    /// <summary>
    /// Spawns a hand card prefab by numeric bean type and resets its transform under the given
    /// slot. It places the card at once, with no tween, and lets it be dragged up only when
    /// activeCard is true.
    /// </summary>
    private void AddCard(int id, Transform parent, float position, bool activeCard, string name)
    {
        GameObject card = TrashMan.spawn(Prefabholder.Instance.GetCardPrefab(id));

        card.GetComponent<RectTransform>().sizeDelta = new Vector2(99.1f, 153.8f);
        card.transform.SetParent(parent);
        card.transform.localPosition = new Vector3();
        card.transform.localRotation = Quaternion.identity;
        card.transform.localScale = Vector3.one;
        card.transform.SetAsFirstSibling();

        card.GetComponent<RectTransform>().anchoredPosition = new Vector2(position, 0);
        card.name = name;
        // A pooled card may have been a gift with its ribbon on; a hand card shows none.
        card.GetComponent<CardDragHandler>().SetGiftMarker(false);

        card.GetComponent<CardDragHandler>().DragTriggerDir = activeCard ? DragTriggerDir.Up : DragTriggerDir.None;
    }

    /// <summary>
    /// Unlocks every hand card whose type matches giftType for dragging in both directions and
    /// locks the rest. Matching cards are also marked as hand cards, with LastIndex set to their
    /// hand position.
    /// </summary>
    public void SelectGiftPhase(BeanType giftType)
    {
        //Make the active card Choosable
        for (int i = 0; i < ActiveCardSlot.childCount; i++)
        {
            CardDragHandler drag = ActiveCardSlot.GetChild(i).GetComponent<CardDragHandler>();
            if (drag.CardType == giftType)
            {
                // Converts child index to hand index; with two active children, child 1 is hand
                // card 0 and child 0 is hand card 1.
                int lastIndex = ActiveCardSlot.childCount - 1 - i;

                drag.LastIndex = lastIndex;
                drag.HandCard = true;
                drag.DragTriggerDir = DragTriggerDir.Both;
            }
            else
            {
                drag.DragTriggerDir = DragTriggerDir.None;
            }
        }
        int activeCardCount = ActiveCardSlot.childCount;

        //Make the normal card choosable
        for (int i = 0; i < CardSlot.childCount; i++)
        {
            CardDragHandler drag = CardSlot.GetChild(i).GetComponent<CardDragHandler>();
            if (drag.CardType == giftType)
            {
                // CardSlot cards come after the active ones in the hand, so the active count is
                // added; with 2 active and 3 in CardSlot, child 0 gives 3 - 1 - 0 + 2 = 4, the
                // last hand card.
                int lastIndex = CardSlot.childCount - 1 - i + activeCardCount;

                drag.LastIndex = lastIndex;
                drag.HandCard = true;
                drag.DragTriggerDir = DragTriggerDir.Both;
            }
            else
            {
                drag.DragTriggerDir = DragTriggerDir.None;
            }
        }
    }

    /// <summary>
    /// Locks every hand card against dragging; the cards stay where they are.
    /// </summary>
    public void ResetCards()
    {
        for (int i = 0; i < ActiveCardSlot.childCount; i++)
        {
            CardDragHandler drag = ActiveCardSlot.GetChild(i).GetComponent<CardDragHandler>();
            drag.DragTriggerDir = DragTriggerDir.None;
        }

        for (int i = 0; i < CardSlot.childCount; i++)
        {
            CardDragHandler drag = CardSlot.GetChild(i).GetComponent<CardDragHandler>();
            drag.DragTriggerDir = DragTriggerDir.None;
        }
    }

    /// <summary>
    /// Deals the cards one by one, each spawned half a GUIMovementDuration times speed after the
    /// previous one, and resolves one interval after the last. With duration d and speed 1, three
    /// cards spawn at 0, 0.5d and 1d and the promise resolves at 1.5d.
    /// </summary>
    public Promise DrawCards(List<BeanType> cardTypes, float speed = 1)
    {
        Deferred def = new Deferred();
        float accTime = 0;

        for (int i = 0; i < cardTypes.Count; i++)
        {
            // Declared inside the loop so each delayed delegate captures its own card type;
            // capturing i would read its final value when the delegates run.
            BeanType cardType = cardTypes[i];
            Run.After(accTime, delegate
                               {
                                   MonoBehaviourSingleton<SoundManager>.Instance.Play("DealCard");
                                   GameObject card = TrashMan.spawn(Prefabholder.Instance.GetCardPrefab((int)cardType));

                                   card.GetComponent<RectTransform>().sizeDelta = new Vector2(99.1f, 153.8f);
                                   // The first two cards to arrive fill ActiveCardSlot;
                                   // RearrangeCards then redistributes all cards by hand order
                                   // anyway.
                                   card.transform.SetParent(ActiveCardSlot.childCount < 2 ? ActiveCardSlot : CardSlot);
                                   card.transform.localPosition = new Vector3();
                                   card.transform.localRotation = Quaternion.identity;
                                   // The card starts at scale zero, 100 units below the slot. The
                                   // RearrangeCards call below tweens it to scale 1 and its place,
                                   // which produces the deal animation.
                                   card.transform.localScale = Vector3.zero;
                                   card.transform.SetAsFirstSibling();

                                   card.GetComponent<RectTransform>().anchoredPosition = Vector2.up * -100;
                                   card.GetComponent<CardDragHandler>().SetGiftMarker(false);
                                   RearrangeCards();
                               });
            accTime += zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f * speed;
        }

        Run.After(accTime, () => def.Resolve());

        return def.Promise();
    }

    /// <summary>
    /// Uses the same staggered dealing as DrawCards, but for the Bohnus slot.
    /// </summary>
    public Promise DrawBohnusCards(List<BohnusCard> cardTypes, float speed = 1)
    {
        Deferred def = new Deferred();
        float accTime = 0;

        for (int i = 0; i < cardTypes.Count; i++)
        {
            BohnusCard cardType = cardTypes[i];
            Run.After(accTime, delegate
                               {
                                   MonoBehaviourSingleton<SoundManager>.Instance.Play("DealCard");
                                   GameObject card = TrashMan.spawn(zfMonoBehaviourSingleton<Prefabholder>.Instance.GetBohnusPrefab(cardType.Id));

                                   card.GetComponent<RectTransform>().sizeDelta = new Vector2(99.1f, 153.8f);
                                   card.transform.SetParent(BohnusSlot);
                                   card.transform.localPosition = new Vector3();
                                   card.transform.localRotation = Quaternion.identity;
                                   card.transform.localScale = Vector3.zero;
                                   card.transform.SetAsFirstSibling();

                                   card.GetComponent<RectTransform>().anchoredPosition = Vector2.up * -100;

                                   RearrangeBohnusCards();
                               });
            accTime += zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f * speed;
        }

        // Waits one full GUIMovementDuration past the last interval, so the last card's
        // half-duration rearrange tween has ended before the promise resolves.
        Run.After(accTime + zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, () => def.Resolve());
        return def.Promise();
    }

    /// <summary>
    /// Despawns all hand cards from both slots and clears holdCards, so the next SetData rebuilds
    /// the hand.
    /// </summary>
    public void ClearCards()
    {
        holdCards = false;
        var cList = new List<GameObject>();
        foreach (Transform t in CardSlot)
        {
            cList.Add(t.gameObject);
        }

        foreach (Transform t in ActiveCardSlot)
        {
            cList.Add(t.gameObject);
        }

        //Remove all hand cards
        foreach (GameObject card in cList)
        {
            TrashMan.despawn(card);
        }
    }

    /// <summary>
    /// Does nothing unless complete is true. A complete clear also despawns the Bohnus cards and
    /// resets lastPlayerID.
    /// </summary>
    public void Clear(bool complete = false)
    {
        if (complete)
        {
            ClearCards();


            lastPlayerID = Guid.Empty;

            var bohnusList = new List<GameObject>();
            foreach (Transform t in BohnusSlot)
            {
                bohnusList.Add(t.gameObject);
            }

            //Remove all Bohnus cards
            foreach (GameObject card in bohnusList)
            {
                TrashMan.despawn(card);
            }
        }
    }

    /// <summary>
    /// Returns an x position per hand index. Cards 0 and 1 sit at 0 and 100 in ActiveCardSlot; the
    /// rest start at 0 in CardSlot and are spaced 100 apart unless that exceeds 300. With 6 cards
    /// there are 4 extra, 400 &gt; 300, so the spacing becomes 300 / 5 = 60, giving 0, 60, 120 and
    /// 180.
    /// </summary>
    private float[] CalculatePositions(int HandCount)
    {
        float[] result = new float[HandCount];
        for (int i = 0; i < 2 && i < HandCount; i++)
        {
            result[i] = (100 * i);
        }

        if (HandCount > 2)
        {
            int differenceToTwo = HandCount - 2;
            float imageWidth = 300;
            float cardSpacing = 100;

            if (differenceToTwo * cardSpacing > imageWidth)
            {
                cardSpacing = imageWidth / (differenceToTwo + 1);
            }

            for (int i = 2; i < result.Length; i++)
            {
                result[i] = (cardSpacing * (i - 2));
            }
        }
        return result;
    }

    /// <summary>
    /// Right-aligns the Bohnus cards so the last sits at x 110 and earlier ones step left. Two
    /// cards use spacing 60 (50, 110) and three use 30 (50, 80, 110); any other count also uses 30.
    /// </summary>
    private float[] CalculateBohnusPositions(int count)
    {
        float[] result = new float[count];
        float imageWidth = 110;
        float cardSpacing = 30;

        if (count == 2)
        {
            cardSpacing = 60;
        }
        else if (count == 3)
        {
            cardSpacing = 30;
        }

        for (int i = 0; i < result.Length; i++)
        {
            result[i] = imageWidth - cardSpacing * (result.Length - 1 - i);
        }
        return result;
    }

    /// <summary>
    /// Fixed raised layouts for one to three cards, each later child placed further left and
    /// higher; any other count leaves every position at (0, 0).
    /// </summary>
    private Vector2[] CalculateBohnusHighlightPositions(int count)
    {
        var result = new Vector2[count];
        switch (count)
        {
            case 1:
                result[0] = new Vector2(0, 300);
                break;
            case 2:
                result[0] = new Vector2(60, 285);
                result[1] = new Vector2(-60, 315);
                break;
            case 3:
                result[0] = new Vector2(110, 270);
                result[1] = new Vector2(0, 300);
                result[2] = new Vector2(-110, 330);
                break;
        }


        return result;
    }

    /// <summary>
    /// Collects hand cards in hand order: active-slot children from last to first, then CardSlot
    /// the same way. It re-parents the first two into ActiveCardSlot, locks all dragging and tweens
    /// any card not already in place. It always clears holdCards, so the next SetData rebuilds the
    /// hand.
    /// </summary>
    public Promise RearrangeCards()
    {
        Deferred def = new Deferred();

        if (CardSlot.childCount == 0 && ActiveCardSlot.childCount == 0)
        {
            def.Resolve();
        }
        else
        {
            var cardList = new List<Transform>();
            for (int i = ActiveCardSlot.childCount - 1; i >= 0; i--)
            {
                cardList.Add(ActiveCardSlot.GetChild(i));
            }
            for (int i = CardSlot.childCount - 1; i >= 0; i--)
            {
                cardList.Add(CardSlot.GetChild(i));
            }

            //Now calculate all the positions of the cards
            float[] xPos = CalculatePositions(cardList.Count);

            for (int i = 0; i < cardList.Count; i++)
            {
                Transform card = cardList[i];
                // Making each card first sibling in hand order rebuilds the reversed child order
                // that the rest of the class relies on.
                card.SetParent(i < 2 ? ActiveCardSlot : CardSlot);
                card.SetAsFirstSibling();

                Vector2 targetValue = new Vector2(xPos[i], 0);

                card.GetComponent<CardDragHandler>().DragTriggerDir = DragTriggerDir.None;

                if (card.GetComponent<RectTransform>().anchoredPosition != targetValue)
                {
                    MonoBehaviourSingleton<SoundManager>.Instance.Play("DealCard");
                    Go.to(card, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig()
                                                                                                                   .vector2Prop("anchoredPosition", targetValue)
                                                                                                                   .scale(1));
                }
            }
            // Resolves after the tween length even when no card moved.
            Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, () => def.Resolve());
        }
        holdCards = false;
        return def.Promise();
    }

    /// <summary>
    /// Tweens each Bohnus card to its slot position and back to upright. xPos is read from the end
    /// because children are in reverse hand order.
    /// </summary>
    public Promise RearrangeBohnusCards()
    {
        Deferred def = new Deferred();

        if (BohnusSlot.childCount == 0)
        {
            _GarvoVoLibs.Db.Log("Nothing to Rearrange");
            def.Resolve();
        }
        else
        {
            //Now calculate all the positions of the cards
            float[] xPos = CalculateBohnusPositions(BohnusSlot.childCount);

            for (int i = 0; i < BohnusSlot.childCount; i++)
            {
                Transform card = BohnusSlot.GetChild(i);
                Vector2 targetValue = new Vector2(xPos[BohnusSlot.childCount - 1 - i], 0);



                Vector3 ang = Vector3.zero;
                // A z angle above 180 is tweened to 360 instead of 0, so the card turns the short
                // way back to upright; 350 goes to 360 rather than swinging back through 180.
                if (Mathf.Abs(card.localEulerAngles.z % 360) > 180)
                {
                    if ((card.localEulerAngles.z % 360) < 0)
                    {
                        ang = Vector3.forward * -360;
                    }
                    else
                    {
                        ang = Vector3.forward * 360;
                    }
                }

                if (card.GetComponent<RectTransform>().anchoredPosition != targetValue)
                {
                    MonoBehaviourSingleton<SoundManager>.Instance.Play("DealCard");
                    Go.to(card, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f,
                          new GoTweenConfig()
                              .vector2Prop("anchoredPosition", targetValue)
                              .localEulerAngles(ang)
                              .scale(1));
                }
                else
                {
                    _GarvoVoLibs.Db.Log(i + " no need to rearrange...");
                }
            }

            // Resolves after the tween length even when no card moved.
            Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, () => def.Resolve());
        }
        return def.Promise();
    }

    /// <summary>
    /// Moves an existing card object into the Bohnus slot as first sibling, which makes it the last
    /// card in hand order; it is not repositioned here.
    /// </summary>
    public void AddBohnusCard(Transform card)
    {
        card.SetParent(BohnusSlot);
        card.SetAsFirstSibling();
    }

    /// <summary>
    /// Maps a hand index to a child by counting from the last child. With 3 children, index 0 gives
    /// child 2 and index 3 gives null.
    /// </summary>
    public Transform GetBohnusCard(int index)
    {
        int tmpIndex = BohnusSlot.childCount - 1 - index;
        if (tmpIndex >= 0)
        {
            return BohnusSlot.GetChild(tmpIndex);
        }

        return null;
    }

    /// <summary>
    /// Uses the same index mapping as GetBohnusCard, and returns true when that hand index has a
    /// card.
    /// </summary>
    public bool HasBohnuscard(int index)
    {
        int tmpIndex = BohnusSlot.childCount - 1 - index;
        return tmpIndex >= 0;
    }

    /// <summary>
    /// Starts the pulse animation on the front active card, the last child. During the tutorial
    /// this happens only when force is true.
    /// </summary>
    public void PulseCard(bool force = false)
    {
        if (MainGameScreenManager.Instance.InTutorial && !force)
            return;

        if (ActiveCardSlot.childCount > 0)
        {
            ActiveCardSlot.GetChild(ActiveCardSlot.childCount - 1).GetComponent<Animator>().enabled = true;
        }
    }

    /// <summary>
    /// Stops the pulse and sets the card's scale back to one, since the animation can leave it
    /// mid-pulse.
    /// </summary>
    public void StopPulse()
    {
        if (ActiveCardSlot.childCount > 0)
        {
            ActiveCardSlot.GetChild(ActiveCardSlot.childCount - 1).GetComponent<Animator>().enabled = false;
            ActiveCardSlot.GetChild(ActiveCardSlot.childCount - 1).transform.localScale = Vector3.one;
        }
    }
}

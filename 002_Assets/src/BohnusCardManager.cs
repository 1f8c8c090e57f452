/*
 * Animates bohnus cards being triggered and completed in the card slot. AnimateBohnusCard blocks
 * card dragging and highlights the triggering cards on the planting field. It then either moves
 * the local player's own hand card into the slot or spawns a new card there. CompleteBohnusCard
 * later shrinks and despawns the slot's first card, pays out coins and score, and only then lets
 * dragging resume. Both methods return promises, and CompleteBohnusCard needs a card already in
 * the slot, normally the one AnimateBohnusCard placed.
 */
using garvoVo.Logic.BDD.Model;
using Promises;
using UnityEngine;
using _GarvoVoLibs;

public class BohnusCardManager : zfMonoBehaviourSingleton<BohnusCardManager> {
    [SerializeField]
    Transform CardSlot;

    bool shakeEffect = false;

    public Promise AnimateBohnusCard(System.Guid playerId, int bohnusCardIndex, BohnusCard bohnusCard, System.Guid fieldPlayerId, int fieldindex, int cardonfieldindex) {
        Deferred def = new Deferred();

        // Dragging stays blocked until the coin explosion in CompleteBohnusCard finishes.
        CardDragHandler.blockDrag = true;

        GameData<Game, Player, Statistics> gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

        var isLocal = gameData.LocalPlayers.Contains(playerId);
        // With several local players every one of them is in the local set, so the set alone
        // cannot say whose card this is.
        if (isLocal && gameData.LocalPlayers.Count > 1) {
            Db.Log("P1: " + gameData.Data.PlayerOneID);
            Db.Log("P2: " + gameData.Data.PlayerTwoID);

            //In dem fall är det inte säkert att den lokala spelaren i datan faktiskt är en som spelar (vid high score)
            isLocal = zfMonoBehaviourSingleton<NewTurnOverlay>.Instance.GetCurrentPlayer() == playerId;
        }

        bool cardFound = false;

        // Only a local card that is really in the hand gets the punch tween, and cardFound records
        // this so that the later move is skipped when the card is missing.
        if(isLocal) {
            Transform t = CardSlotsManager.Instance.GetBohnusCard(bohnusCardIndex);
            if (t == null) {
                Db.LogWarning("Couldn't find bohnuscard " + bohnusCardIndex);
            } else {
                GoTweenConfig tweenConfig = new GoTweenConfig()
                                            .scale(1.1f)
                                            .setEaseType(GoEaseType.Punch);
                Go.to(t, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, tweenConfig);
                cardFound = true;
            }
        }

        MonoBehaviourSingleton<SoundManager>.Instance.Play("BohnusTriggered");

        HighlightTrigger(fieldPlayerId, fieldindex, cardonfieldindex, bohnusCard).Done(() => {
            Db.Log("--- Animate Bohnus Card --- " + isLocal + " " + bohnusCardIndex);

            // A found local card is lifted 160 units, reparented into the slot and the remaining
            // hand cards rearranged; all other cases take the spawn branch below.
            if (isLocal && cardFound) {
                Transform t = CardSlotsManager.Instance.GetBohnusCard(bohnusCardIndex);
                RectTransform rect = t.GetComponent<RectTransform>();

                Vector2 targetPos = rect.anchoredPosition + Vector2.up * 160;
                Go.to(rect, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.25f,
                    new GoTweenConfig().vector2Prop("anchoredPosition", targetPos).onComplete((a) => {
                        rect.SetParent(CardSlot);
                        CardSlotsManager.Instance.RearrangeBohnusCards();
                        // These slot-local position and size values match the ones given to
                        // spawned cards below, so both paths end with the same layout.
                        targetPos = new Vector2(69.7f, 0);
                        Vector2 targetSize = new Vector2(139.4f, 216.3f);
                        Go.to(rect, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration,
                            new GoTweenConfig().vector2Prop("anchoredPosition", targetPos).vector2Prop("sizeDelta", targetSize).onComplete(tween => {
                                def.Resolve();
                            }));
                    }));
            } else {
                // Remote players, or a local card that could not be found, get a new pooled card
                // that grows from zero scale into the slot.
                GameObject go = TrashMan.spawn(zfMonoBehaviourSingleton<Prefabholder>.Instance.GetBohnusPrefab(bohnusCard.Id), Vector3.zero, default(Quaternion));
                go.transform.SetParent(CardSlot);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.zero;
                RectTransform rect = go.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(139.4f, 216.3f);
                rect.anchoredPosition = new Vector2(69.7f, 0f);
                Go.to(rect, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().scale(1f).onComplete(tween => {
                    def.Resolve();
                }));
            }
        });

        return def.Promise();
    }

    /// <summary>
    /// Wraps the planting field's highlight of the triggering sequence in a new promise that
    /// resolves when the highlight does.
    /// </summary>
    public Promise HighlightTrigger(System.Guid fieldPlayerId, int fieldindex, int cardonfieldindex, BohnusCard bohnusCard) {
        Deferred def = new Deferred();

        Db.Log("Highlight Trigger " + bohnusCard.SequenceTotalLength);
        //Highlight trigger
        zfMonoBehaviourSingleton<Assets.Scripts.GameScreen.MainGameScreenManager>.Instance.GetPlantingField(fieldPlayerId).HighlightBohnusTrigger(fieldindex, cardonfieldindex, bohnusCard.SequenceTotalLength).Done(() => {
            def.Resolve();
        });

        return def.Promise();
    }

    public Promise CompleteBohnusCard(System.Guid playerId, BohnusCard bohnusCard) {
        Deferred def = new Deferred();
        // Uses the slot's first child, so the slot must hold at least one card when this is
        // called.
        RectTransform card = CardSlot.GetChild(0).GetComponent<RectTransform>();

        GameData<Game, Player, Statistics> gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

        var isLocal = gameData.LocalPlayers.Contains(playerId);
        // With several local players this check treats player one as the local player, unlike the
        // turn overlay check in AnimateBohnusCard.
        if (isLocal && gameData.LocalPlayers.Count > 1)
            isLocal = gameData.Data.PlayerOneID == playerId;

        Db.Log("--- Complete Bohnus Card --- " + playerId.ToString());

        // Waits three GUI movement durations before the card shrinks and the coins fly.
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 3f, () => {
            Go.to(card, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0).onComplete(a => {
                TrashMan.despawn(card.gameObject);
            }));

            // Passes a tenth of the card value to the coin manager, and the two callbacks add 100
            // and 10 score for the owning side whenever the coin manager calls them.
            zfMonoBehaviourSingleton<CoinManager>.Instance.CoinExplosion(1, bohnusCard.Value / 10, CardSlot, isLocal,
            () => {
                zfMonoBehaviourSingleton<Assets.Scripts.GameScreen.MainGameScreenManager>.Instance.AddScore(isLocal, 100);
            }, () => {
                zfMonoBehaviourSingleton<Assets.Scripts.GameScreen.MainGameScreenManager>.Instance.AddScore(isLocal, 10);
            }, Vector3.zero).Done(() => {
                // The drag block set in AnimateBohnusCard is released only here.
                CardDragHandler.blockDrag = false;
                def.Resolve();
            });
        });

        return def.Promise();
    }
}

/*
 * Lets the current player discard one bohnus card from their hand. Init clears the slots, spawns
 * one card per hand entry with its index and slides the panel in. Discard sends the chosen index
 * as the player's integer answer, while Cancel sends -1, and both hide the panel afterwards.
 */
using UnityEngine;
using garvoVo.Logic.BDD.Model;
using Assets.Scripts.GameScreen;

public class BohnusDiscardPanelManager : zfMonoBehaviourSingleton<BohnusDiscardPanelManager> {
    [SerializeField]
    Transform[] positions;

    public void Clear() {
        // Children are gathered before despawning so that the slots do not change mid-iteration;
        // only the first three positions are cleared.
        System.Collections.Generic.List<GameObject> toclear = new System.Collections.Generic.List<GameObject>();

        foreach (var item in positions[0])
            toclear.Add(((Transform)item).gameObject);
        foreach (var item in positions[1])
            toclear.Add(((Transform)item).gameObject);
        foreach (var item in positions[2])
            toclear.Add(((Transform)item).gameObject);

        foreach (var item in toclear)
            TrashMan.despawn(item);
    }

    public void Init(Player player) {
        Clear();

        // Each hand card goes into the position with the same index, so the hand must not hold
        // more cards than there are positions.
        for (int i = 0; i < player.BohnusCardsHand.Count; i++) {
            GameObject go = TrashMan.spawn(zfMonoBehaviourSingleton<Prefabholder>.Instance.GetBohnusPrefab(player.BohnusCardsHand[i].Id), Vector3.zero, default(Quaternion));
            go.transform.SetParent(positions[i]);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(103.4f, 160.4f);
            go.name = player.BohnusCardsHand[i].Id.ToString();
            // Index lets a clicked card report which hand slot to discard.
            go.GetComponent<BohnusDiscard>().Active = true;
            go.GetComponent<BohnusDiscard>().Index = i;
        }

        GetComponent<zfUGUITweener>().StartTransition("Enter");
    }

    public void Cancel() {
        // In the tutorial, cancelling advances the tutorial before the -1 answer is sent.
        if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();

        zfMonoBehaviourSingleton<MessageManager>.Instance.RequestCompleteInteger(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.CurrentPlayer, -1);
        Hide();
    }

    public void Discard(int index) {
        // Discarding is ignored during the tutorial, which leaves Cancel as the way to close the
        // panel there.
        if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
            return;

        zfMonoBehaviourSingleton<MessageManager>.Instance.RequestCompleteInteger(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.CurrentPlayer, index);
        Hide();
    }

    public void Hide() {
        GetComponent<zfUGUITweener>().StartTransition("Exit");
    }
}

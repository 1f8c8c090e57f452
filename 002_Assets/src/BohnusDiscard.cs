/*
 * A card in the bohnus discard panel: when Active, a click passes its hand index to the panel
 * manager, and Clear despawns its children.
 */
using UnityEngine;
using garvoVo.Logic.BDD.Model;

public class BohnusDiscard : MonoBehaviour {
    public int Index;

    public bool Active;

    public void Clicked() {
        if (Active)
            zfMonoBehaviourSingleton<BohnusDiscardPanelManager>.Instance.Discard(Index);
    }

    void Clear() {
        // Children are collected first and despawned afterwards, so the hierarchy does not change
        // while it is being iterated.
        System.Collections.Generic.List<GameObject> toclear = new System.Collections.Generic.List<GameObject>();

        foreach (var item in transform.GetChild(0))
            toclear.Add(((Transform)item).gameObject);
        foreach (var item in transform.GetChild(1))
            toclear.Add(((Transform)item).gameObject);

        foreach (var item in toclear)
            TrashMan.despawn(item);
    }
}

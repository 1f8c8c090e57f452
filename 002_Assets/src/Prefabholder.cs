using UnityEngine;

/// <summary>
/// Prefabholder holds prefabs for different bean cards in different spots
/// </summary>
public class Prefabholder : zfMonoBehaviourSingleton<Prefabholder>
{
    /// <summary>
    /// The planting card prefabs
    /// </summary>
    [SerializeField]
    private GameObject[] Cards;
    [SerializeField]
    private GameObject[] Bohnus;

    [SerializeField]
    private GameObject[] BohnusIcons;

    public GameObject LocalCoin;

    public GameObject fxBohnusExplosion;

    /// <summary>
    /// Returns the card prefab for the instance
    /// </summary>
    /// <returns>The card prefab.</returns>
    /// <param name="index">Index for the array of prefab.</param>
    public GameObject GetCardPrefab(int index)
    {
        // The index is a bean type cast to int; an index outside the array throws.
        return Cards[index];
    }

    /// <summary>
    /// Bohnus and its icons are looked up by index the same way, so both arrays must match in
    /// order.
    /// </summary>
    public GameObject GetBohnusPrefab(int index)
    {
        return Bohnus[index];
    }

    public GameObject GetBohnusIconPrefab(int index)
    {
        return BohnusIcons[index];
    }
}

using garvoVo.BaseLogic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BDD.Model;
using UnityEngine;

/// <summary>
/// Menu screen for this game; it adds no setup or analytics on top of the base menu manager, and
/// extra game data only for a seed set in the scene.
/// </summary>
public class MenuManager : MenuScreenManagerBase<Game, Player, Statistics>
{
    public GameObject AdditionalBackgrounds;

    /// <summary>
    /// The seed of the games started here; 0 lets the clock choose it.
    /// </summary>
    public int RandomSeed;

	protected override void AdditionalSetup()
	{
	}

	/// <summary>
	/// Returns null unless a seed is set, so games started here carry no additional game data
	/// whether stripped or not; with a seed they carry it.
	/// </summary>
	protected override IAdditionalGameData CreateAdditionalGameData(bool stripped)
	{
		return RandomSeed == 0 ? null : new BDDAdditionalData { RandomSeed = RandomSeed };
	}

	protected override void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType)
	{
	}
}

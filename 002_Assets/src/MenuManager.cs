using garvoVo.BaseLogic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BDD.Model;
using UnityEngine;

/// <summary>
/// Menu screen for this game; it adds no setup, extra game data or analytics on top of the base
/// menu manager.
/// </summary>
public class MenuManager : MenuScreenManagerBase<Game, Player, Statistics>
{
    public GameObject AdditionalBackgrounds;

	protected override void AdditionalSetup()
	{
	}

	/// <summary>
	/// Always returns null, so games started here carry no additional game data whether stripped or
	/// not.
	/// </summary>
	protected override IAdditionalGameData CreateAdditionalGameData(bool stripped)
	{
		return null;
	}

	protected override void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType)
	{
	}
}

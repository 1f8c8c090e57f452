/*
 * Builds the game data for a new game and sets up its AI players. CreateGameData uses the seeded
 * CreateNewGame overload when additionalGameData is a BDDAdditionalData. Otherwise, including when
 * it is null, it uses the unseeded overload.
 */
using System;
using garvoVo.BaseLogic;
using System.Collections.Generic;
using garvoVo.Logic.BDD.Model;
using garvoVo.Logic.BDD.Controller;
using garvoVo.BaseLogic.BaseModel;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Commands;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.BDD.AI;

public class DisplayStartGameCommand : DisplayStartGameCommandBase<Game, Player, Statistics>
{
	public DisplayStartGameCommand(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> playerIdNamePics, Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData) : 
			base(local, gameType, aiplayers, playerIdNamePics, localplayers, gameid, turntimeminutes, additionalGameData)
    {
    }

	protected override GameData<Game, Player, Statistics> CreateGameData()
	{
		var seeded = additionalGameData as BDDAdditionalData;
		Game data = seeded == null ? GameLogicController.CreateNewGame(gameType, gameId, turntimeminutes, PlayerIdNamePics)
			: GameLogicController.CreateNewGame(gameType, gameId, turntimeminutes, PlayerIdNamePics, seeded.RandomSeed);
		// Both player lists are returned empty here.
		return new GameData<Game, Player, Statistics>
		{
			Data = data,
			IsLocal = local,
			AiPlayers = new List<Guid>(),
			LocalPlayers = new List<Guid>(),
		};
	}

	/// <summary>
	/// Reads the AiPlayers list stored in GameHolder for gameID. Each listed player is flagged
	/// IsAI, and InitAI is called with that player's index in PlayerGuidsSorted. This is the same
	/// index the interaction commands pass to SelectedAI.
	/// </summary>
	protected override void InitAIs(Guid gameID)
	{
		GameData<Game, Player, Statistics> gameData = GameHolder.Instance.Games[gameID];
        foreach (Guid guid in gameData.AiPlayers)
        {
            gameData.Data.Players[guid].IsAI = true;
            AIHolder.Instance.InitAI(gameData.Data.PlayerGuidsSorted.IndexOf(guid), gameData.Data, true);
        }
    }
}

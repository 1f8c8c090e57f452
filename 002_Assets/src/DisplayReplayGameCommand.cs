/*
 * Prepares a recorded game for replay on top of DisplayReplayGameCommandBase. CreateGameData
 * rebuilds a fresh two-player game from the replay's id, player info and random seed.
 * AdditionalStartGameAnimations plays the new-turn overlay, then a HUD refresh.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using Promises;

public class DisplayReplayGameCommand :
    DisplayReplayGameCommandBase<Game, Player, Statistics>
{
    public DisplayReplayGameCommand(GameReplayData data)
        : base(data)
    {
    }

    protected override Promise AdditionalStartGameAnimations()
    {
        Deferred def = new Deferred();
        NewTurnOverlay.Instance.SimpleNewTurn(false).Done(() =>
        {
            MainGameScreenManager.Instance.UpdateHUDInfos().Done(() =>
            {
                def.Resolve();
            });
        });
        return def.Promise();
    }

    protected override GameData<Game, Player, Statistics> CreateGameData()
    {
        // Only the first two entries of PlayerOrder are used, each looked up in PlayerDict for its
        // name and picture; any further players are left out.
        ReplayPlayerInfo p1 = this.data.PlayerDict[
            this.data.PlayerOrder[0]];

        ReplayPlayerInfo p2 = this.data.PlayerDict[
            this.data.PlayerOrder[1]];

        BDDAdditionalData addData =
            (BDDAdditionalData)this.data.AdditionalGameData;
        
        // The game type is always MULTIPLAYER_COOP_4 and the turn time 30, whatever the recorded
        // game used. IsLocal is true and AiPlayers is empty.
        GameData<Game, Player, Statistics> gameData =
            new GameData<Game, Player, Statistics>()
        {
            Data = GameLogicController.CreateNewGame(
                GameType.MULTIPLAYER_COOP_4,
                this.data.GameId, 30,
                new List<PlayerIdNamePic>()
                {
                    new PlayerIdNamePic()
                    {
                        Id = this.data.PlayerOrder[0],
                        ImageUrl = p1.ProfilePic,
                        Name = p1.Name
                    },
                    new PlayerIdNamePic()
                    {
                        Id = this.data.PlayerOrder[1],
                        ImageUrl = p2.ProfilePic,
                        Name = p2.Name
                    },
                }, addData.RandomSeed),
            IsLocal = true,
            AiPlayers = new List<Guid>(),
            LocalPlayers = new List<Guid>()
        };

        // The identity manager's id becomes a local player only if it is one of the two players.
        // Otherwise LocalPlayers stays empty, and checks such as LocalPlayers.Contains treat every
        // player as remote.
        if (gameData.Data.Players.ContainsKey(
            garvoVoIdentityManager.Instance.garvoVoId))
        {
            gameData.LocalPlayers.Add(
                garvoVoIdentityManager.Instance.garvoVoId);
        }

        return gameData;
    }
}

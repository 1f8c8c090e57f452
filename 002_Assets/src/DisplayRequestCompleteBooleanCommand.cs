/*
 * Passes a player's boolean to GameLogicController.RequestCompleteBoolean on the current game and
 * resolves at once. When the player is a local human, the gift panel is first told to skip its
 * next showing.
 */
using System;
using Promises;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Commands;
using garvoVo.Logic.BDD.AI;
using _GarvoVoLibs;

public class DisplayRequestCompleteBooleanCommand : ICommand
{
    private Guid playerId;
    private bool boolean;

    public DisplayRequestCompleteBooleanCommand(Guid playerId, bool boolean)
    {
        this.playerId = playerId;
        this.boolean = boolean;
    }
    
    public string MessageAsString()
    {
        return string.Empty;
    }
    
    public Promise<Exception> Execute()
    {
        Deferred<Exception> def = new Deferred<Exception>();
        
        var data =
            GameHolderBase<Game, Player, Statistics>.Instance
            .GetCurrentGameData();

        // Same player test as DisplayGiftedExactCardCommand. AI players of a local game, local
        // players under AlwaysAI, and remote players leave the panel alone. Only a local player
        // who is not an AI of a local game, with AlwaysAI off, gets SkipNextShow, and it is called
        // before the request is sent.
        if (data.IsLocal && data.AiPlayers.Contains(this.playerId) ||
            (AIHolderBase<IAIObject<IbddAI, Game>, IbddAI, Game>.Instance
                 .AlwaysAI
             && data.LocalPlayers.Contains(this.playerId))
            || (!data.LocalPlayers.Contains(this.playerId)))
        {
            Db.Log("NO SKIP");
        }
        else
        {
            GiftPanelManager.Instance.SkipNextShow();
        }
 
        GameLogicController.RequestCompleteBoolean(
            GameHolderBase<Game, Player, Statistics>.Instance.
                GetCurrentGameData().Data,
            this.playerId,
            MessageManager.Instance,
            this.boolean);
        def.Resolve();
        
        return def.Promise();
    }
}

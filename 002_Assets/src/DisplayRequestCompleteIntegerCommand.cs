/*
 * Forwards a player's integer to GameLogicController.RequestCompleteInteger on the current game's
 * data, passing MessageManager.Instance along, and resolves immediately.
 */
using System;
using Promises;
using Assets.Scripts.Commands;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;

public class DisplayRequestCompleteIntegerCommand : ICommand
{
    private Guid playerId;
    private int integer;

    public DisplayRequestCompleteIntegerCommand(
        Guid playerId, int integer)
    {
        this.playerId = playerId;
        this.integer = integer;
    }

    public string MessageAsString()
    {
        return string.Empty;
    }

    public Promise<Exception> Execute()
    {
        Deferred<Exception> def = new Deferred<Exception>();
        
        GameLogicController.RequestCompleteInteger(
            GameHolderBase<Game, Player, Statistics>.Instance.
				GetCurrentGameData().Data,
            this.playerId,
            MessageManager.Instance,
            this.integer);
        
        // Nothing is awaited; the promise resolves as soon as the request call returns.
        def.Resolve();
        
        return def.Promise();
    }
}

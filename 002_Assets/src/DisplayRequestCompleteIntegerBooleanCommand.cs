/*
 * Forwards a player's integer and boolean to GameLogicController.RequestCompleteIntegerBoolean on
 * the current game's data, passing MessageManager.Instance along, and resolves immediately.
 */
using System;
using Promises;
using Assets.Scripts.Commands;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;

public class DisplayRequestCompleteIntegerBooleanCommand : ICommand
{
    private Guid playerId;
    private bool boolean;
    /// <summary>
    /// The constructor takes integer before boolean, the same order they are passed to
    /// RequestCompleteIntegerBoolean.
    /// </summary>
    private int integer;

    public DisplayRequestCompleteIntegerBooleanCommand(
        Guid playerId, int integer, bool boolean)
    {
        this.playerId = playerId;
        this.boolean = boolean;
        this.integer = integer;
    }
    
    public string MessageAsString()
    {
        return string.Empty;
    }
    
    public Promise<Exception> Execute()
    {
        Deferred<Exception> def = new Deferred<Exception>();
        
        GameLogicController.RequestCompleteIntegerBoolean(
            GameHolderBase<Game, Player, Statistics>.Instance.
			GetCurrentGameData().Data,
            this.playerId,
            MessageManager.Instance,
            this.integer,
            this.boolean);

        def.Resolve();
        
        return def.Promise();
    }
}

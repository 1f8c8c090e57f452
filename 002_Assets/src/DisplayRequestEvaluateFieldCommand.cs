/*
 * Asks GameLogicController to evaluate one of a player's fields by index on the current game,
 * passing MessageManager.Instance along, and resolves at once. No animation is part of this
 * command.
 */
using System;
using Promises;
using Assets.Scripts.Commands;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;

public class DisplayRequestEvaluateFieldCommand : ICommand
{
    private Guid playerId;
    /// <summary>
    /// Index of the field to evaluate, passed to RequestEvaluateField unchanged.
    /// </summary>
    private int fieldIndex;

    public DisplayRequestEvaluateFieldCommand(Guid playerId, int fieldIndex)
    {
        this.playerId = playerId;
        this.fieldIndex = fieldIndex;
    }

    public string MessageAsString()
    {
        return string.Empty;
    }

    public Promise<Exception> Execute()
    {
        Deferred<Exception> def = new Deferred<Exception>();
        
        GameLogicController.RequestEvaluateField(
            GameHolderBase<Game, Player, Statistics>.Instance.
				GetCurrentGameData().Data,
            playerId,
            MessageManager.Instance,
            fieldIndex);
        
        def.Resolve();
        
        return def.Promise();
    }
}

/*
 * Sends a player's plant request with the given index to GameLogicController.RequestPlantCard on
 * the current game's data, passing MessageManager.Instance along, and resolves immediately.
 */
using System;
using Promises;
using Assets.Scripts.Commands;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;

public class DisplayRequestPlaceHandPlantCommand : ICommand
{
    private Guid playerId;
    private int index;

    public DisplayRequestPlaceHandPlantCommand(Guid playerId, int index)
    {

        this.playerId = playerId;
        this.index = index;
    }

    public string MessageAsString()
    {
        return string.Empty;
    }

    public Promise<Exception> Execute()
    {
        Deferred<Exception> def = new Deferred<Exception>();
        
        GameLogicController.RequestPlantCard(
            GameHolderBase<Game, Player, Statistics>.Instance.
				GetCurrentGameData().Data,
            this.playerId,
            MessageManager.Instance,
            this.index);
        
        // The promise resolves once RequestPlantCard returns, without waiting for any planting
        // animation.
        def.Resolve();
        
        return def.Promise();
    }
}

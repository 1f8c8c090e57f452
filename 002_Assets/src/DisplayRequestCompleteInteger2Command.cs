/*
 * Forwards a player's two integers to GameLogicController.RequestCompleteInteger2 on the current
 * game's data, passing MessageManager.Instance along. Its promise resolves immediately rather than
 * waiting for any display.
 */
using System;
using Promises;
using Assets.Scripts.Commands;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;

public class DisplayRequestCompleteInteger2Command : ICommand
{
    private Guid playerId;
    private int integer;
    private int integer2;

    public DisplayRequestCompleteInteger2Command(
        Guid playerId, int integer, int integer2)
    {
        this.playerId = playerId;
        this.integer = integer;
        this.integer2 = integer2;
    }

    public string MessageAsString()
    {
        return string.Empty;
    }

    public Promise<Exception> Execute()
    {
        Deferred<Exception> def = new Deferred<Exception>();

        GameLogicController.RequestCompleteInteger2(
            GameHolderBase<Game, Player, Statistics>.Instance.
                GetCurrentGameData().Data,
            this.playerId,
            MessageManager.Instance,
            this.integer,
            this.integer2);

        // Resolved right after the call returns, so it signals only that the request was issued.
        def.Resolve();

        return def.Promise();
    }
}

/*
 * Fills in DisplayReadyToPlayCommandBase for the game identified by gameId. StartGame hands that
 * game's data to GameControllerBridge and sets the first turn's deadline. AdditionalSetup hides
 * the menu backgrounds when they exist. StartGameAnimation plays the new-turn overlay followed by
 * the main screen's start sequence.
 */
using System;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.AI;
using garvoVo.Logic.BDD.Model;
using Promises;

public class DisplayReadyToPlayCommand : DisplayReadyToPlayCommandBase
{
    public DisplayReadyToPlayCommand(Guid gameid)
        : base(gameid)
    {
    }

    protected override Promise StartGameAnimation()
    {
        var def = new Deferred();

        NewTurnOverlay.Instance.SimpleNewTurn(true).Done(() =>
        {
            MainGameScreenManager.Instance.StartGame().Done(() =>
            {
                def.Resolve();
            });
        });
        return def.Promise();
    }

    protected override void AdditionalSetup()
    {
        if (((MenuManager)MenuManager.Instance).AdditionalBackgrounds != null)
        {
            ((MenuManager)MenuManager.Instance).AdditionalBackgrounds.SetActive(false);
        }
    }

    protected override Promise StartGame()
    {
        Deferred def = new Deferred();

        GameControllerBridge.StartGame(
            GameHolderBase<Game, Player, Statistics>.Instance.Games[
                this.gameId].Data, MessageManager.Instance);

        // The deadline is the server time now plus TimeForTurn; for example, a server time of
        // 12:00:00 with a 30-minute TimeForTurn gives 12:30:00.
        GameHolderBase<Game, Player, Statistics>.Instance.Games[
            this.gameId].Data.MetaGameInfos.NextTurnDueTime =
            ServerTimeHolder.Instance.Time 
            + GameHolderBase<Game, Player, Statistics>.Instance.
                Games[this.gameId].Data.MetaGameInfos.TimeForTurn;

        // The HUD refresh's promise is not waited on, so StartGame resolves straight after this
        // call.
        MainGameScreenManager.Instance.UpdateHUDInfos();
        def.Resolve();
        return def.Promise();
    }
}

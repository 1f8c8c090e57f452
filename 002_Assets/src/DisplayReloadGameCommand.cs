/*
 * Gives DisplayReloadGameCommandBase its two game-specific steps: hiding the menu's extra
 * backgrounds, and an opening animation of the simple new-turn overlay followed by a HUD refresh.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.AI;
using garvoVo.Logic.BDD.Model;
using Promises;
using UnityEngine;

public class DisplayReloadGameCommand :
    DisplayReloadGameCommandBase<Game, Player, Statistics>
{
    public DisplayReloadGameCommand(object game, bool isLocal)
        : base((Game)game, isLocal)
    {
    }

    protected override void AdditonalSetup()
    {
        ((MenuManager)MenuManager.Instance).AdditionalBackgrounds.SetActive(false);
    }

    protected override Promise AdditionalStartGameAnimations()
    {
        Deferred def = new Deferred();
        // The returned promise resolves only after the HUD refresh, which starts once the overlay
        // finishes.
        NewTurnOverlay.Instance.SimpleNewTurn(false).Done(() =>
        {
            MainGameScreenManager.Instance.UpdateHUDInfos().Done(() =>
            {
                def.Resolve();
            });
        });
        return def.Promise();
    }
}

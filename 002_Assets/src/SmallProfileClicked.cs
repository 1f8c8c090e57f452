/*
 * On click, picks either the local player or the opponent from the current game data, depending on
 * isLocal. It fills the small profile manager with that player's details and then plays the
 * EnterSmallProfile transition.
 */
using UnityEngine;
using garvoVo.Logic.BDD.Model;

public class SmallProfileClicked : MonoBehaviour
{
    [SerializeField]
    private bool isLocal;

    public void OnClicked()
    {
        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
        // The defaults are the first local player and player two as the opponent, corrected below.
        var localPlayer = gameData.Data.Players[gameData.LocalPlayers[0]];
        var opponent = gameData.Data.Players[gameData.Data.PlayerTwoID];
        // With more than one local player, player one counts as local and player two stays the
        // opponent. If the only local player is player two, player one becomes the opponent.
        if (gameData.LocalPlayers.Count > 1 ) {
            localPlayer = gameData.Data.Players[gameData.Data.PlayerOneID];
        }
        else if (gameData.LocalPlayers[0] == gameData.Data.PlayerTwoID)
        {
            opponent = gameData.Data.Players[gameData.Data.PlayerOneID];
        }
        var clickedPlayer = (isLocal) ? localPlayer : opponent;
        // The first flag marks an AI player, and the sixth marks whether the clicked player is the
        // signed-in account.
        zfMonoBehaviourSingleton<SmallProfileManager>._.Init(
            gameData.AiPlayers.Contains(clickedPlayer.Id),
            gameData.IsLocal,
            clickedPlayer.Id,
            clickedPlayer.Name,
            clickedPlayer.ImageUrl,
            clickedPlayer.Id == zfMonoBehaviourSingleton<AccountInformationHolder>._.Id,
            true,
            false);
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile");
    }
}

/*
 * Plays the bluff effect after a player bluffs, then resolves its promise so the next command can
 * run. It first works out which player is local and which is remote from the current game data. It
 * then tells the effect whether the local player was the one bluffed, and advances the tutorial
 * after the effect if a tutorial is running.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayBluffCommand : ICommand
    {
        private Guid playerId;

        public DisplayBluffCommand(Guid playerId)
        {
            this.playerId = playerId;
        }

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            var gameData = GameHolder.Instance.GetCurrentGameData();
            Player localPlayer = gameData.Data.Players[gameData.LocalPlayers[0]];
            Player remotePlayer = gameData.Data.Players[gameData.Data.PlayerTwoID];

            // With more than one local player, player one counts as local and player two as
            // remote. With a single local player who is player two, the remote side switches to
            // player one.
            if (gameData.LocalPlayers.Count > 1)
                localPlayer = gameData.Data.Players[gameData.Data.PlayerOneID];
            else if (gameData.LocalPlayers[0] == gameData.Data.PlayerTwoID)
                remotePlayer = gameData.Data.Players[gameData.Data.PlayerOneID];

            // True when the id given to the constructor belongs to the remote player.
            bool localPlayerWasBluffed = remotePlayer.Id == playerId;

            BluffSignal.Instance.BluffEffect(localPlayerWasBluffed).Done(() =>
                                                                             {
                                                                                 if (MainGameScreenManager.Instance.InTutorial)
                                                                                     MainGameScreenManager.Instance.AdvanceTutorial();
                                                                                 // The promise resolves only after the effect
                                                                                 // finishes, so the next command waits for the
                                                                                 // animation.
                                                                                 deferred.Resolve();
                                                                             });

            return deferred.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}

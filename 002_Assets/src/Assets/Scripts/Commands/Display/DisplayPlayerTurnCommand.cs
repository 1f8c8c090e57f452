/*
 * Highlights the given player at once, then may show a new-turn banner for
 * data.Data.CurrentPlayer. The static LastPlayerId is shared by every instance and makes a repeat
 * command for the same current player resolve immediately. The banner plays in every phase of an
 * unfinished two-player same-device game with several local players. Otherwise it plays only in
 * HandPlantingPhase outside the tutorial.
 */
using System;
using _GarvoVoLibs;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.BDD.Model;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayPlayerTurnCommand : ICommand
    {
        private Guid playerId;
        /// <summary>
        /// Static, so it outlives each command. It starts as Guid.Empty and is compared with
        /// CurrentPlayer, not with playerId.
        /// </summary>
        private static Guid LastPlayerId;

        public DisplayPlayerTurnCommand(Guid pId)
        {
            this.playerId = pId;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            var data = GameHolderBase<Game, Player, Statistics>
                .Instance.GetCurrentGameData();

            NewTurnOverlay.Instance.HighlightPlayer(this.playerId);

            // The highlight above has already run, so a repeated turn still moves the highlight
            // but shows no banner.
            if (data.Data.CurrentPlayer == LastPlayerId)
            {
                def.Resolve();
                Db.Log("SAME PLAYER PHASE: " + data.Data.GamePhase);
                return def.Promise();
            }

            // Reference player for NewTurn's first argument: LocalPlayers[0], replaced by
            // PlayerOneID when more than one player is local. Example: one local player A while
            // CurrentPlayer is B gives true.
            Guid id = data.LocalPlayers[0];

            if (data.LocalPlayers.Count > 1)
            {
                id = data.Data.PlayerOneID;
            }

            // Local co-op means a TWOPLAYERSAMEDEVICE game with more than one local player. In that
            // case the banner is shown in every phase, not only in HandPlantingPhase, but not once
            // the game has ended: its fields are already scored and emptied in the data.
            bool hotSeat = data.Data.MetaGameInfos.GameType ==
                           garvoVo.BaseLogic.BaseModel.GameType.TWOPLAYERSAMEDEVICE
                           && data.LocalPlayers.Count > 1 && data.Data.GamePhase != GamePhase.EndPhase;

            if (hotSeat)
            {
                LastPlayerId = data.Data.CurrentPlayer;
                NewTurnOverlay.Instance.NewTurn(
                    id != data.Data.CurrentPlayer,
                    data.Data.Players[data.Data.CurrentPlayer], 
                    true, true).Done(() =>
                    {
                        def.Resolve();
                    });

                return def.Promise();
            }

            if (data.Data.GamePhase == GamePhase.HandPlantingPhase)
            {
                LastPlayerId = data.Data.CurrentPlayer;
                // LastPlayerId is set even in the tutorial, so this player's banner is skipped,
                // not postponed.
                if (MainGameScreenManager.Instance.InTutorial)
                {
                    def.Resolve();
                    return def.Promise();
                }

                NewTurnOverlay.Instance.NewTurn(
                    id != data.Data.CurrentPlayer,
                    data.Data.Players[data.Data.CurrentPlayer], false, false).Done(() =>
                    {
                        def.Resolve();
                    });
                return def.Promise();
            }
            else
            {
                // Other phases show no banner and leave LastPlayerId as it was.
                Db.Log("PHASE: " + data.Data.GamePhase);
                def.Resolve();
                return def.Promise();
            }
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}

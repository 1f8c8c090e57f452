using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// What a game's message manager is to the base logic: the game's own interface adds its calls.
    /// </summary>
    public interface IMessageManagerBase
    {
    }

    public interface IGameLogicController<TGame, TPlayer, TStats>
    {
    }

    public static class TurnTimeHelper
    {
        /// <summary>
        /// The player who now moves gets a whole turn's time from now.
        /// </summary>
        public static void SetNextTurnDueTime(IBaseGameBase game, Guid oldPlayer, Guid newPlayer)
        {
            game.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
        }
    }
}

using System;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.BDD.Model.Actions
{
  /// <summary>
  /// ends the turn of the active player (has to be the last action in every player queue) and starts the next one
  /// </summary>
    [System.Serializable]
    public class EndTurnAction : BDDActionBase
    {
        /// <summary>
        /// Marker that closes a player's queue.
        /// </summary>
        public EndTurnAction()
        {
            Type = ActionType.EndTurn;
        }
    }
}

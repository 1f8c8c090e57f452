using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// start message in the beginning of the game
   /// </summary>
    [System.Serializable]
    public class StartGameAction : BDDActionBase
    {
        /// <summary>
        /// Marker action that opens the action queue.
        /// </summary>
        public StartGameAction()
        {
            Type = ActionType.StartGame;
        }
    }
}

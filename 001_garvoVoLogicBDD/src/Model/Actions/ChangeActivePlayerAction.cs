using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// change active player depending on the play order of the players (it also changes to drawing phase when necessary)
   /// </summary>
    [System.Serializable]
    public class ChangeActivePlayerAction : BDDActionBase
    {
        public ChangeActivePlayerAction()
        {
            Type = ActionType.ChangeActivePlayer;
        }

        /// <summary>
        /// Lets the client show or skip the turn-change animation.
        /// </summary>
        public bool DisplayAnimation { get; set; }
    }
}

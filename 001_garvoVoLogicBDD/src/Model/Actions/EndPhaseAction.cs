using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// endphase for a round, in which a new gift offer card might be rolled
   /// </summary>
    [System.Serializable]
    public class EndPhaseAction : BDDActionBase
    {
        /// <summary>
        /// Marker; it carries no data of its own.
        /// </summary>
        public EndPhaseAction()
        {
            Type = ActionType.EndPhase;
        }
    }
}

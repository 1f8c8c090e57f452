using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// mark the start of the hand planting phase. The user can enqueue as many planting actions as he wants
   /// </summary>
    [System.Serializable]
    public class HandPlantingPhaseAction : BDDActionBase
    {
        /// <summary>
        /// Marker; following planting actions are enqueued after it.
        /// </summary>
        public HandPlantingPhaseAction()
        {
            Type = ActionType.HandPlantingPhase;
        }
    }
}

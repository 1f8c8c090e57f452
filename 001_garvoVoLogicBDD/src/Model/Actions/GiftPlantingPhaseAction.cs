using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
    /// <summary>
    /// mark the phase in which the player can plant gifted cards (or put back in the other player hand if accepted)
    /// </summary>
    [System.Serializable]
    public class GiftPlantingPhaseAction : BDDActionBase
    {
        /// <summary>
        /// Marker; pending gifts are read from GiftsToPlace.
        /// </summary>
        public GiftPlantingPhaseAction()
        {
            Type = ActionType.GiftPlantingPhase;
        }
    }
}

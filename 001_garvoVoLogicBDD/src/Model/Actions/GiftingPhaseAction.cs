using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
    /// <summary>
    /// mark the start of the gifting phase (offering gifts, respond to gifts, as wait for gifted card to be planted
    /// </summary>
    [System.Serializable]
    public class GiftingPhaseAction : BDDActionBase
    {
        /// <summary>
        /// Marker for the queue; it carries no data.
        /// </summary>
        public GiftingPhaseAction()
        {
            Type = ActionType.GiftingPhase;
        }
    }
}

using System;
using System.Linq;

namespace garvoVo.Logic.BDD.Model.Actions
{
    /// <summary>
    /// plant a bean from your own hand (player can pick the bean in which order he wants to plant it, as well as the field he wants to plant it
    /// </summary>
    [System.Serializable]
    public class PlantBeanFromHandAction : BDDActionBase
    {
        public PlantBeanFromHandAction()
        {
            Type = ActionType.PlantBeanFromHand;
        }

        /// <summary>
        /// Index of the target field in the player's Fields.
        /// </summary>
        public int PlantingLocation { get; set; }
    }
}

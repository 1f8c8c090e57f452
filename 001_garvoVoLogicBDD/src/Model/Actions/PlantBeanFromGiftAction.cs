using System;
using System.Linq;

namespace garvoVo.Logic.BDD.Model.Actions
{
    /// <summary>
    /// as second planting action plant a bean from the received gifting
    /// </summary>
    [System.Serializable]
    public class PlantBeanFromGiftAction : BDDActionBase
    {
        /// <summary>
        /// The bean to plant comes from the game's GiftsToPlace for the player.
        /// </summary>
        public PlantBeanFromGiftAction()
        {
            Type = ActionType.PlantBeanFromGift;
        }
    }
}

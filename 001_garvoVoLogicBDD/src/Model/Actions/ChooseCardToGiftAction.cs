/*
 * Marker action with no data of its own, tagged ActionType.ChooseCardToGift.
 */
using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
    [System.Serializable]
    public class ChooseCardToGiftAction : BDDActionBase
    {
        public ChooseCardToGiftAction()
        {
            Type = ActionType.ChooseCardToGift;
        }
    }
}

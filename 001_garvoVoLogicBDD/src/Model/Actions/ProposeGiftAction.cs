using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// proposes a gift to your opponent (which can than accept the first gift or gift the second card)
   /// </summary>
    [System.Serializable]
    public class ProposeGiftAction : BDDActionBase
    {
        /// <summary>
        /// Carries no data; the offered cards come from the game state.
        /// </summary>
        public ProposeGiftAction()
        {
            Type = ActionType.ProposeGift;
        }
    }
}

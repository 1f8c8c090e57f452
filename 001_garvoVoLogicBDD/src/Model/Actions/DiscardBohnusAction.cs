using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// Once a round, a bohnus card can be discarded, if the player doesn't think he can complete it and replaced by a new one
   /// </summary>
    [System.Serializable]
    public class DiscardBohnusAction : BDDActionBase
    {
        /// <summary>
        /// Carries no data; the target card is chosen by a later reply.
        /// </summary>
        public DiscardBohnusAction()
        {
            Type = ActionType.DiscardBohnus;
        }
    }
}

using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
    /// <summary>
    /// reserve first gift or gift second card to opponent (starts the second turn)
    /// </summary>
    [System.Serializable]
    public class AcceptGiftAction : BDDActionBase
    {
        /// <summary>
        /// The bean variety the receiving player answers with.
        /// </summary>
        public BeanType CardType { get; set; }

        public AcceptGiftAction()
        {
            Type = ActionType.AcceptGift;
        }
    }
}

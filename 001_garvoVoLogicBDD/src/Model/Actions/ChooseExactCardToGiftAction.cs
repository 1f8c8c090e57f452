using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
    /// <summary>
    /// player can chose the exact variety to be gifted
    /// </summary>
    [System.Serializable]
    public class ChooseExactCardToGiftAction : BDDActionBase
    {
        //which bean is accepted
        public BeanType CardType { get; set; }

        /// <summary>
        /// CardType is left at its default until the handler sets it.
        /// </summary>
        public ChooseExactCardToGiftAction()
        {
            Type = ActionType.ChooseExactCardToGift;
        }
    }
}

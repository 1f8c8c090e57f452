/*
 * Data-free precondition whose constructor tags it PreconditionType.CanGiftBean.
 */
using System;

namespace garvoVo.Logic.BDD.Model.Preconditions
{
    [System.Serializable]
    public class CanGiftBeanPrecondition : PreconditionBase
    {
        public CanGiftBeanPrecondition()
        {
            Type = PreconditionType.CanGiftBean;
        }
    }
}

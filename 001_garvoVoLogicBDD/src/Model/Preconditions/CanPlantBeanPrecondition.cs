/*
 * Data-free precondition whose constructor sets its tag to PreconditionType.CanPlantBean.
 */
using System;

namespace garvoVo.Logic.BDD.Model.Preconditions
{
    [System.Serializable]
    public class CanPlantBeanPrecondition : PreconditionBase
    {
        public CanPlantBeanPrecondition()
        {
            Type = PreconditionType.CanPlantBean;
        }
    }
}

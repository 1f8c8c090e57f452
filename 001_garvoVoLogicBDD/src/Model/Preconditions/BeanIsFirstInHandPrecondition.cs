/*
 * Marker precondition with no data of its own, tagged PreconditionType.BeanIsFirstInHand by its
 * constructor.
 */
using System;

namespace garvoVo.Logic.BDD.Model.Preconditions
{
    [System.Serializable]
    public class BeanIsFirstInHandPrecondition : PreconditionBase
    {
        public BeanIsFirstInHandPrecondition()
        {
            Type = PreconditionType.BeanIsFirstInHand;
        }
    }
}

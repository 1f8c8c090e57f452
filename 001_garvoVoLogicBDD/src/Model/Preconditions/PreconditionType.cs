/*
 * Enumerates three precondition kinds, numbered 0 to 2 in declaration order.
 */
using System;

namespace garvoVo.Logic.BDD.Model.Preconditions
{
   [Serializable]
   public enum PreconditionType
   {
      CanPlantBean,
      BeanIsFirstInHand,
      CanGiftBean
   }
}

/*
 * TYPEAMOUNT's value, 8, equals the count of bean kinds declared before it.
 */
using System;

namespace garvoVo.Logic.BDD.Model
{
   [Serializable]
   public enum BeanType
   {
      GardenBean,
      RedBean,
      BlackEyedBean,
      SoyBean,
      GreenBean,
      StinkBean,
      ChiliBean,
      BlueBean,
      TYPEAMOUNT,
      None
   }
}

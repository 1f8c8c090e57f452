/*
 * Tags the four reply shapes: an int, a bool, two ints, or an int with a bool.
 */
namespace garvoVo.Logic.BDD.Model
{
   public enum ReplyType
   {
      Integer,
      Bool,
      Integer2,
      IntegerBool
   }
}

/*
 * A constant-one cell whose outgoing weights act as offsets for the next layer; it has nothing to
 * refresh.
 */
namespace garvoVo.Logic.BDD.AI.Neural_Network
{
   public class NNBias : NNCell
   {
      public NNBias()
      {
         output = 1;
      }

      public override void refresh() { /* do nothing! */ }

      public override void errorUpdate() { /* do nothing! */ }
   }
}

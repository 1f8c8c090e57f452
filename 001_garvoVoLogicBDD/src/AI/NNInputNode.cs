/*
 * Holds a value written from outside by the network, so refreshing and error propagation leave it
 * untouched.
 */
namespace garvoVo.Logic.BDD.AI
{
   class NNInputNode : NNCell
   {
      public NNInputNode()
      {
         output = 0;
      }

      public override void refresh() { /* do nothing! */ }

      public override void errorUpdate() { /* do nothing! */ }
   }
}

namespace garvoVo.Logic.BDD.AI
{
   /// <summary>
   /// Node base class whose state the network reads and writes directly: output holds the latest
   /// activation and error holds the backpropagated delta.
   /// </summary>
   public abstract class NNCell
   {
      public float output;
      public float error;

      /// <summary>
      /// Shared with NeuralNet.weights, so each NNWeight is reachable from both its father and its
      /// son.
      /// </summary>
      public NNWeight[] inputWeights;
      public NNWeight[] outputWeights;

      /// <summary>
      /// Update output based on inputs.
      /// </summary>
      public abstract void refresh();

      /// <summary>
      /// Update errors based on outputs and children.
      /// </summary>
      public abstract void errorUpdate();
   }
}

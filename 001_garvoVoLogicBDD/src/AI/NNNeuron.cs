/*
 * Computes a neuron's output as the weighted sum of its fathers' outputs passed through one of six
 * squashing functions. It also computes the back-propagated error as the weighted sum of its sons'
 * errors times the function's derivative. That derivative is taken from the stored output, not
 * from the sum, so refresh must run before errorUpdate, and the sons' errors must already be
 * current. Most derivatives are floored at 0.05, so saturated neurons still pass some error back.
 */
using System;

namespace garvoVo.Logic.BDD.AI
{
   public class NNNeuron : NNCell
   {
      /// <summary>
      /// LIN_RECT is a rectifier: the output is the sum when positive, else 0.
      /// </summary>
      public enum SQUASHING { LINEAR, TANH, FLAT_TANH, EXT_TANH, LOGISTIC, LIN_RECT };
      private SQUASHING squash;

      public NNNeuron(NNNeuron.SQUASHING s)
      {
         squash = s;
      }

      private float getOutput()
      {
         return output;
      }

      private void setOutput(float value)
      {
         output = value;
      }

      private void setError(float value)
      {
         error = value;
      }

      private Boolean isInput()
      {
         return inputWeights.Length == 0;
      }

      private Boolean isOutput()
      {
         return outputWeights.Length == 0;
      }

      private float derivative()
      {
         float x = output;
         switch (squash)
         {
            case SQUASHING.LINEAR:
               return 1f;
            case SQUASHING.TANH:
               // Near ±1, 1-x² would shrink toward 0, so any square above 0.95 returns 0.05
               // instead; for example, output 0.98 gives about 0.96 and thus 0.05.
               if (x * x > 0.95)
                  return 0.05f;
               return 1.0f - (x * x);
            case SQUASHING.FLAT_TANH:
               if (x > 0)
                  x = 1.0f / ((1 + x) * (1 + x));
               else
                  x = 1.0f / ((1 - x) * (1 - x));
               if (x < 0.05)
                  return 0.05f;
               return x;
            case SQUASHING.EXT_TANH:
               // EXT_TANH outputs 1.7159·tanh(2s/3); its derivative is a polynomial in the output,
               // so output 0 gives 1.14393.
               x = 1.14393f - 0.3885f * x * x;
               if (x < 0.05)
                  return 0.05f;
               return x;
            case SQUASHING.LOGISTIC:
               // This is y(1-y): output 0.5 gives 0.25, while output 0.99 gives 0.0099, which is
               // floored to 0.05.
               x = x * (1.0f - x);
               if (x < 0.05)
                  return 0.05f;
               return x;
            case SQUASHING.LIN_RECT:
               if (x > 0)
                  return 1.0f;
               return 0.0f;
            default:
               throw new Exception("Unrecognized squashing function!");
         }
      }

      public override void refresh()
      {
         float sum = 0.0f;
         // A bias father always outputs 1, so its weight acts as this neuron's offset;
         // inputWeights must be filled, as NeuralNet does, before the first refresh.
         for (int i = 0; i < inputWeights.Length; i++)
            sum += inputWeights[i].value * inputWeights[i].father.output;
         switch (squash)
         {
            case SQUASHING.LINEAR:
               output = sum;
               return;
            case SQUASHING.TANH:
               // Beyond ±10, tanh is within float rounding of ±1, so the call is skipped.
               if (sum > 10)
               {
                  output = 1.0f;
                  return;
               }
               else if (sum < -10)
               {
                  output = -1.0f;
                  return;
               }
               output = (float)Math.Tanh(sum);
               return;
            case SQUASHING.FLAT_TANH:
               // This is softsign: a sum of 3 gives 0.75 and a sum of -1 gives -0.5, always inside
               // (-1, 1).
               output = sum / (1.0f + Math.Abs(sum));
               return;
            case SQUASHING.EXT_TANH:
               output = 1.7159f * (float)Math.Tanh(0.666667 * sum);
               return;
            case SQUASHING.LOGISTIC:
               if (sum > 10)
               {
                  output = 1.0f;
                  return;
               }
               else if (sum < -10)
               {
                  output = 0.0f;
                  return;
               }
               output = 1.0f / (1.0f + (float)Math.Exp(-sum));
               return;
            case SQUASHING.LIN_RECT:
               if (sum > 0)
               {
                  output = sum;
                  return;
               }
               output = 0.0f;
               return;
            default:
               throw new Exception("Unrecognized squashing function!\n");
         }
      }

      public override void errorUpdate()
      {
         error = 0.0f;
         // A rectifier with negative output returns here with error 0.
         if (squash == SQUASHING.LIN_RECT && output < 0)
            return;
         for (int i = 0; i < outputWeights.Length; i++)
         {
            NNWeight weight = outputWeights[i];
            error += weight.value * weight.son.error;
         }
         // For example, one son with weight 0.5 and error 0.2 gives 0.1, which is then scaled by
         // the derivative.
         error *= derivative();
      }
   }
}

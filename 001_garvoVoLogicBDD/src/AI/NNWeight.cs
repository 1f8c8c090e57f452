/*
 * Links a father cell to a son cell and learns its value from the son's error times the father's
 * output. The first branch uses an adaptive per-weight step that keeps running means of the
 * gradient and the squared gradient. The second branch is a momentum step with L2 decay.
 * USE_SMORMS3 is a readonly true, and the constructor leaves it as is, so only the adaptive branch
 * runs.
 */
using System;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.BDD.AI
{
   public class NNWeight
   {
      public float value;
      public float priorChange;

      public NNCell father;
      public NNCell son;

      public NNWeight(NNCell f, NNCell s, float stdDev, CoreClrRandom rand)
      {
         // NeuralNet passes stdDev 0 for bias fathers, so those weights start at exactly 0.
         value = (float)((rand.NextDouble() * 4) - 2) * stdDev; // uniform distribution from -2std to 2std
         priorChange = 0;
         father = f;
         son = s;
         mem = 1;
         meanGrad = 0;
         meanSqGrad = 0;
      }

      /// <summary>
      /// mem starts at 1, so the first update gives the new gradient weight 1/(1+1) = 1/2 in both
      /// running means.
      /// </summary>
      float mem, meanGrad, meanSqGrad;
      readonly float EPSILON = 1e-16f, MOMENTUM = 0.9f;
      readonly bool USE_SMORMS3 = true;
      readonly float L2REG = 1e-6f;

      public void updateError(float lRate)
      {
         float thisDiff = 0;
         if (USE_SMORMS3)
         {
            float memory = 1 / (1 + mem);
            float currGrad = son.error * father.output;
            meanGrad = (1 - memory) * meanGrad + memory * currGrad;
            meanSqGrad = (1 - memory) * meanSqGrad + memory * currGrad * currGrad;
            // The squared mean over the mean square is at most 1; it is capped at lRate, then
            // divided by the RMS gradient.
            float rate = meanGrad * meanGrad / (meanSqGrad + EPSILON);
            if (rate > lRate)
               rate = lRate;
            rate /= (float)Math.Sqrt(meanSqGrad + EPSILON);
            // The memory length grows when gradients are noisy. For example, a first gradient g
            // gives meanGrad g/2 and meanSqGrad g²/2, a ratio of 1/2, so mem becomes 1 + 1·(1 -
            // 1/2) = 1.5.
            mem = 1 + mem * (1 - meanGrad * meanGrad / (meanSqGrad + EPSILON));
            thisDiff = currGrad * rate;
         }
         else
         {
            thisDiff = lRate * ((son.error * father.output) - (L2REG * value)) + (MOMENTUM * priorChange);
         }
         // Adding works because the output error is target minus output, so the step moves the
         // output toward the target.
         value += thisDiff;
         priorChange = thisDiff;
      }

      public void updateError(float lRate, float err, float fatherVal)
      {
         float thisDiff = 0;
         if (USE_SMORMS3)
         {
            float memory = 1 / (1 + mem);
            // The gradient comes from the err and fatherVal arguments here, not from the linked
            // cells.
            float currGrad = err * fatherVal;
            meanGrad = (1 - memory) * meanGrad + memory * currGrad;
            meanSqGrad = (1 - memory) * meanSqGrad + memory * currGrad * currGrad;
            float rate = meanGrad * meanGrad / (meanSqGrad + EPSILON);
            if (rate > lRate)
               rate = lRate;
            rate /= (float)Math.Sqrt(meanSqGrad + EPSILON);
            mem = 1 + mem * (1 - meanGrad * meanGrad / (meanSqGrad + EPSILON));
            thisDiff = currGrad * rate;
         }
         else
         {
            thisDiff = (err * lRate * fatherVal) + (MOMENTUM * priorChange);
         }
         priorChange = thisDiff;
      }
   }
}

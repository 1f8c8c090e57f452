/*
 * Builds a fully connected feed-forward network from layer sizes and trains it by
 * back-propagation. Each weight object is shared by its father's outputWeights and its son's
 * inputWeights. Node 0 of the input layer and of each hidden layer is a bias cell with output 1,
 * so a layer's size in nodesPerL includes its bias and real inputs start at index 1. A training
 * call sets the inputs, refreshes layers front to back, sets the output errors, propagates errors
 * back through the hidden layers and then updates every weight. Weights are saved and loaded as
 * comma-separated text, with one line per father node.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using garvoVo.BaseLogic.Helpers;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.BDD.AI.Neural_Network
{
   public class NeuralNet
   {
      public NNCell[] inputs;
      public NNCell[] outputs;
      public NNCell[][] hidden;

      //	weights[0] = array of weights from layer 0 to layer 1
      //  weights[n][i] = array of weights from node i of layer n to layer n+1
      //  weights[n][i][j] = weight from node i of layer n to node j of layer n + 1
      NNWeight[][][] weights;

      private float[] lRate; // learning rate

      // takes in architecture
      public NeuralNet(Boolean initialize, int numHiddenLayers, int[] nodesPerL, float[] learning, NNNeuron.SQUASHING[] types, String weightsPath, CoreClrRandom rand, Boolean useEmbedded)
      {
         // nodesPerL needs numHiddenLayers+2 sizes. learning needs one rate per weight layer,
         // nLayers-1 in all. types needs one entry per layer, and types[0] is never read. For
         // example, one hidden layer with {5,4,3} gives two weight layers, 5×4 and 4×3.
         int nLayers = numHiddenLayers + 2;
         int nodesIn = nodesPerL[0];
         int nodesOut = nodesPerL[nLayers - 1];
         weights = new NNWeight[nLayers - 1][][];
         lRate = new float[nLayers - 1];

         inputs = new NNCell[nodesIn];
         for (int i = 0; i < nodesIn; i++)
         {
            if (i == 0)
            {
               inputs[i] = new NNBias();
            }
            else
            {
               inputs[i] = new NNInputNode();
            }
            // This array only sets the size; it is replaced below by the shared row weights[0][i].
            inputs[i].outputWeights = new NNWeight[nodesPerL[1]];
         }

         outputs = new NNCell[nodesOut];
         for (int i = 0; i < nodesOut; i++)
         {
            outputs[i] = new NNNeuron(types[nLayers - 1]);
            // The size is that of the last hidden layer, or of the input layer when there are no
            // hidden layers.
            outputs[i].inputWeights = new NNWeight[nodesPerL[numHiddenLayers]];
         }

         hidden = new NNCell[numHiddenLayers][];
         for (int i = 0; i < numHiddenLayers; i++)
         {
            int nodesInLayer = nodesPerL[i + 1];
            hidden[i] = new NNCell[nodesInLayer];
            for (int j = 0; j < nodesInLayer; j++)
            {
               if (j == 0)
               {
                  hidden[i][j] = new NNBias();
               }
               else
               {
                  hidden[i][j] = new NNNeuron(types[i + 1]);
               }
               hidden[i][j].inputWeights = new NNWeight[nodesPerL[i]];
               hidden[i][j].outputWeights = new NNWeight[nodesPerL[i + 2]];
            }
         }

         for (int i = 0; i < nLayers - 1; i++)
         {
            lRate[i] = learning[i];
            int thisLayer = i + 1;
            weights[i] = new NNWeight[nodesPerL[i]][];
            for (int j = 0; j < nodesPerL[i]; j++)
            {
               NNCell father;
               if (i == 0)
               {
                  father = inputs[j];
               }
               else
               {
                  father = hidden[i - 1][j];
               }
               int cSize = nodesPerL[thisLayer];
               weights[i][j] = new NNWeight[cSize];
               for (int k = 0; k < nodesPerL[thisLayer]; k++)
               {
                  NNCell son;
                  if (thisLayer == nLayers - 1)
                  {
                     son = outputs[k];
                  }
                  else
                  {
                     son = hidden[thisLayer - 1][k];
                  }
                  // He-style scaling uses sqrt(2/fan-in), so 5 fathers give about 0.632; bias
                  // fathers get 0, so every offset starts at zero.
                  float stdDev = father.GetType() == typeof(NNBias) ? 0f : (float)Math.Sqrt(2.0 / nodesPerL[i]);
                  weights[i][j][k] = new NNWeight(father, son, stdDev, rand);
               }
               father.outputWeights = weights[i][j];
            }
            for (int j = 0; j < nodesPerL[thisLayer]; j++)
            {
               NNCell son;
               if (thisLayer == nLayers - 1)
               {
                  son = outputs[j];
               }
               else
               {
                  son = hidden[thisLayer - 1][j];
               }
               for (int k = 0; k < nodesPerL[i]; k++)
               {
                  // Slot k of the son holds the same object as weights[i][k][j], so an update made
                  // through either side is seen by both.
                  son.inputWeights[k] = weights[i][k][j];
               }
            }
         }

         if (!initialize)
         {
            // The random weights are overwritten from the file; extra values are ignored, and too
            // few throw ArgumentOutOfRangeException.
            loadWeights(weightsPath, useEmbedded);
         }
      }

      /// <summary>
      /// Sets inputs
      /// </summary>
      /// <param name="inData">Array of input values</param>
      public void setInputs(float[] inData)
      {
         for (int i = 0; i < inData.Length; i++)
         {
            // The index is shifted by one to skip the bias at inputs[0]. inData may be shorter
            // than the real inputs, leaving the rest at their old values, but it may have at most
            // nodesIn-1 entries.
            inputs[i + 1].output = inData[i];
         }
      }

      /// <summary>
      /// Refreshes entire network over all layers
      /// </summary>
      public void refreshAll()
      {
         for (int i = 0; i < hidden.Length; i++)
         {
            refreshLayer(hidden[i]);
         }
         refreshLayer(outputs);
      }

      public void refreshAll(List<int> legalOutputs)
      {
         for (int i = 0; i < hidden.Length; i++)
         {
            refreshLayer(hidden[i]);
         }
         // Only the listed outputs are recomputed; the others keep the values from their last
         // refresh.
         refreshSelectOutputs(legalOutputs);
      }

      private void refreshSelectOutputs(List<int> legalOutputs)
      {
         foreach (int oIndex in legalOutputs)
         {
            outputs[oIndex].refresh();
         }
      }

      private void refreshLayer(NNCell[] layer)
      {
         for (int i = 0; i < layer.Length; i++)
         {
            layer[i].refresh();
         }
      }

      private void errorLayer(NNCell[] layer)
      {
         for (int i = 0; i < layer.Length; i++)
         {
            layer[i].errorUpdate();
         }
      }

      public void updateHiddenErrors()
      {
         // This runs from the last hidden layer back, since each neuron needs its sons' errors
         // already set; the caller must set the output errors first.
         for (int i = hidden.Length - 1; i >= 0; i--)
         {
            errorLayer(hidden[i]);
         }
      }

      private int layerSize(int layer)
      {
         return getLayer(layer).Length;
      }

      public void updateWeights()
      {
         // Index i is the father layer, so it covers the input layer and each hidden layer, and
         // lRate[i] belongs to the weights leaving that layer.
         for (int i = 0; i < hidden.Length + 1; i++)
         {
            for (int j = 0; j < layerSize(i); j++)
            {
               for (int k = 0; k < weights[i][j].Length; k++)
               {
                  weights[i][j][k].updateError(lRate[i]);
               }
            }
         }
      }

      public void saveWeights(String path)
      {
         StringBuilder str = new StringBuilder();
         for (int i = 0; i < hidden.Length + 1; i++)
         {
            for (int j = 0; j < layerSize(i); j++)
            {
               for (int k = 0; k < weights[i][j].Length; k++)
               {
                  str.Append(String.Format("{0},", weights[i][j][k].value.ToString(CultureInfo.InvariantCulture)));
               }
               // Drops the trailing comma so each line is exactly one father node's row.
               str.Remove(str.Length - 1, 1);
               str.AppendLine();
            }
         }
         // Replaces any existing file at path.
         File.WriteAllText(path, str.ToString());
      }

      public void loadWeights(String path, Boolean useEmbedded)
      {
         List<float> inlist = new List<float>();
         if (useEmbedded)
         {
            Assembly assembly = typeof(NeuralNet).Assembly;
            string[] lines = EmbeddedRessourceReader.ReadAllLinesFromEmbeddedRessource(path, assembly);

            foreach (String str in lines)
            {
               foreach (String val in str.Split(','))
               {
                  // Parsing with the invariant culture matches saveWeights, so a decimal point is
                  // read correctly whatever the machine's locale.
                  inlist.Add(float.Parse(val, CultureInfo.InvariantCulture));
               }
            }
         }
         else
         {
            foreach (String str in File.ReadAllLines(path))
            {
               foreach (String val in str.Split(','))
               {
                  inlist.Add(float.Parse(val, CultureInfo.InvariantCulture));
               }
            }
         }

         int index = 0;
         for (int i = 0; i < hidden.Length + 1; i++)
         {
            for (int j = 0; j < layerSize(i); j++)
            {
               for (int k = 0; k < weights[i][j].Length; k++)
               {
                  // Values are consumed in the same layer, father, son order that saveWeights
                  // writes.
                  weights[i][j][k].value = inlist[index++];
               }
            }
         }
      }

      private NNCell[] getLayer(int layer)
      {
         if (layer == 0)
         {
            return inputs;
         }
         else if (layer < 0)
         {
            // Valid layer numbers run from 0 (inputs) to hidden.Length+1 (outputs).
            throw new Exception("Error!");
         }
         else if (layer <= hidden.Length)
         {
            return hidden[layer - 1];
         }
         else if (layer == hidden.Length + 1)
         {
            return outputs;
         }
         throw new Exception("Error!");
      }

      public float[] train(float[] inData, float[] targets)
      {
         setInputs(inData);
         refreshAll();
         // diff is a copy, so the caller's targets stay as they were.
         float[] diff = (float[])targets.Clone();
         for (int i = 0; i < outputs.Length; i++)
         {
            diff[i] -= outputs[i].output;
            // The error is target minus output, so target 1 and output 0.7 give 0.3, which is also
            // returned.
            outputs[i].error = diff[i];
         }
         updateHiddenErrors();
         updateWeights();
         return diff;
      }

      public float trainSingleOutput(float[] inData, int outNum, float target)
      {
         setInputs(inData);
         refreshAll();
         // since targets never sees diff, it is actually the diff.
         float diff = target;
         diff -= outputs[outNum].output;
         for (int i = 0; i < outputs.Length; i++)
         {
            if (i == outNum)
            {
               outputs[outNum].error = diff;
            }
            else
            {
               // The other outputs get error 0, so they add nothing to the hidden errors and their
               // incoming weights get a zero gradient.
               outputs[i].error = 0;
            }
         }
         updateHiddenErrors();
         updateWeights();
         return diff;
      }

      public float[] softTrain(float[] inData, float[] targets)
      {
         setInputs(inData);
         refreshAll();
         // diff is a copy, so the caller's targets stay as they were.
         float[] diff = (float[])targets.Clone();
         for (int i = 0; i < outputs.Length; i++)
         {
            diff[i] -= outputs[i].output;
            outputs[i].error = diff[i];
         }
         updateHiddenErrors();
         updateWeights();
         return diff;
      }

      public void policyTrain(float[] inData, float[] deltas)
      {
         setInputs(inData);
         refreshAll();
         for (int i = 0; i < outputs.Length; i++)
         {
            // The deltas become output errors as given, with the same sign convention as target
            // minus output.
            outputs[i].error = deltas[i];
         }
         updateHiddenErrors();
         updateWeights();
      }

      public float[] softmaxOutputs(Boolean[] legal, float temp)
      {
         float sum = 0;
         float[] soArray = new float[outputs.Length];
         for (int i = 0; i < outputs.Length; i++)
         {
            if (legal[i])
            {
               // temp divides before exp, so a lower temp sharpens the distribution. Illegal
               // entries stay 0 and add nothing to the sum. For example, legal outputs 0 and ln 3
               // at temp 1 give 1/4 and 3/4. The outputs must have been refreshed first.
               soArray[i] = (float)Math.Exp(outputs[i].output / temp);
            }
            sum += soArray[i];
         }
         for (int i = 0; i < outputs.Length; i++)
         {
            // If no entry is legal, the sum is 0 and every entry becomes NaN.
            soArray[i] /= sum;
         }
         return soArray;
      }
   }
}

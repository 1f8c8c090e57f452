using System.Collections.Generic;
using garvoVo.Logic.BDD.AI;
using garvoVo.Logic.BDD.Model;

namespace Assets.Scripts.AIBehaveRuntime
{
    /// <summary>
    /// An AI as the holder keeps it.
    /// </summary>
    public interface IAIObject<TAI, TGame>
    {
        TAI AI { get; }
    }

    /// <summary>
    /// The AIs of the game on screen, one per player index (the player's place in the game's
    /// sorted player list). AlwaysAI lets the AI play the local players too.
    /// </summary>
    public abstract class AIHolderBase<TAIObject, TAI, TGame> : zfMonoBehaviourSingleton<AIHolderBase<TAIObject, TAI, TGame>>
        where TAIObject : IAIObject<TAI, TGame>
    {
        public bool AlwaysAI;

        private readonly Dictionary<int, TAIObject> instances = new Dictionary<int, TAIObject>();

        protected abstract TAIObject CreateAI(int playerIndex, TGame game, bool useRules);

        /// <summary>
        /// Creates the AI of the player at playerIndex (replacing one it had).
        /// </summary>
        public void InitAI(int playerIndex, TGame game, bool useRules)
        {
            instances[playerIndex] = CreateAI(playerIndex, game, useRules);
        }

        /// <summary>
        /// The AI of the player at playerIndex; one is created if the player has none yet.
        /// </summary>
        public TAIObject SelectedAI(int playerIndex, TGame game, bool useRules = true)
        {
            if (!instances.ContainsKey(playerIndex))
            {
                InitAI(playerIndex, game, useRules);
            }
            return instances[playerIndex];
        }

        public void ClearAIInstances()
        {
            instances.Clear();
        }
    }

    public class AIObject : IAIObject<IbddAI, Game>
    {
        public AIObject(IbddAI ai)
        {
            AI = ai;
        }

        public IbddAI AI { get; private set; }
    }

    /// <summary>
    /// This game's AI holder: a player's AI is the neural network AI, on the weights the rules
    /// library ships for the layer sizes {NUM_INPUTS, NUM_MASTER_MOVES}.
    /// </summary>
    public class AIHolder : AIHolderBase<IAIObject<IbddAI, Game>, IbddAI, Game>
    {
        protected override IAIObject<IbddAI, Game> CreateAI(int playerIndex, Game game, bool useRules)
        {
            var layers = new[] { BDDNeuralNetworkAI.NUM_INPUTS, BDDNeuralNetworkAI.NUM_MASTER_MOVES };
            return new AIObject(new BDDNeuralNetworkAI(layers, useRules));
        }
    }
}

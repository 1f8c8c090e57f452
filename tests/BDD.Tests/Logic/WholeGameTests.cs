/*
 * Plays whole two-player games from a fixed seed through the game controller, with the recording
 * message manager driving both AIs until the game ends. The end state is checked for test AIs and
 * for neural-network AIs. A further test checks that training a small network leaves the caller's
 * target array unchanged.
 */
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.BDD.AI;
using garvoVo.Logic.BDD.AI.Neural_Network;
using garvoVo.Logic.BDD.Model;
using Xunit;

namespace BDD.Tests.Logic
{
    public class WholeGameTests
    {
        /// <summary>
        /// Both AIs are registered in the manager before the controller starts the seeded game, and
        /// RunAis is called afterwards to let them play it out.
        /// </summary>
        static RecordingMessageManager PlayToEnd(IbddAI one, IbddAI two)
        {
            var mm = new RecordingMessageManager { Game = RecordingMessageManager.NewGame(42) };
            mm.Ais[RecordingMessageManager.One] = one;
            mm.Ais[RecordingMessageManager.Two] = two;
            new garvoVo.Logic.BDD.Controller.GameLogicController().StartGame(mm.Game, mm);
            mm.RunAis();
            return mm;
        }

        [Fact]
        public void TestAIsPlayASeededGameToItsEnd()
        {
            var mm = PlayToEnd(new BDDTestAI(), new BDDTestAI());

            Assert.Equal(GamePhase.EndPhase, mm.Game.GamePhase);
            Assert.True(mm.Game.MetaGameInfos.GameEnded);
            Assert.Empty(mm.Game.BeanCardDeck);
            Assert.Equal(2, mm.Victory.Count);
        }

        [Fact]
        public void NeuralNetworkAIsPlayASeededGameToItsEnd()
        {
            // The size list names only the input count and the move count.
            var sizes = new[] { BDDNeuralNetworkAI.NUM_INPUTS, BDDNeuralNetworkAI.NUM_MASTER_MOVES };
            var mm = PlayToEnd(new BDDNeuralNetworkAI(sizes), new BDDNeuralNetworkAI(sizes));

            Assert.True(mm.Game.MetaGameInfos.GameEnded);
            Assert.Equal(2, mm.Victory.Count);
        }

        [Fact]
        public void TrainingTheNetworkLeavesTheTargetsAsTheyWere()
        {
            var linear = new[] { NNNeuron.SQUASHING.LINEAR, NNNeuron.SQUASHING.LINEAR };
            var net = new NeuralNet(true, 0, new[] { 3, 2 }, new[] { 0.1f }, linear, null, new CoreClrRandom(), false);
            var targets = new[] { 1f, 2f };

            net.train(new[] { 1f, 1f }, targets);
            net.softTrain(new[] { 1f, 1f }, targets);

            // The same array is passed to both training calls, so this shows that neither call
            // writes into its targets.
            Assert.Equal(new[] { 1f, 2f }, targets);
        }
    }
}

/*
 * Picks moves for one seat of a two-player bean card game, either from a neural net's outputs or
 * from rule-based scoring, and can log those decisions for training. The Do handlers turn the
 * legal choices into indices of one fixed numbering of 68 master moves. chooseMasterMove or
 * chooseMasterBoolean picks one, and the handler decodes it back into a request to the message
 * manager. Before the net is queried, UpdateInputs encodes the game state into 272 binary
 * features. When train is set, each decision's inputs and targets go into parallel ring-buffered
 * logs. trainNetFromLog later scales them by the final score, trains the net on them and saves the
 * weights file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.AI.Neural_Network;
using garvoVo.Logic.BDD.Model;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.BDD.AI
{
    public class BDDNeuralNetworkAI : IbddAI
    {
        /// <summary>
        /// Input width: 272 encoded features plus one extra net input at position 0, so
        /// UpdateInputs fills NUM_INPUTS - 1 slots and the logging methods copy from net.inputs[i +
        /// 1].
        /// </summary>
        public static int NUM_INPUTS = 273;
        /// <summary>
        /// Master move layout: 0-23 plant bean type t in field f at 3 * t + f, 24-26 harvest a
        /// field, 27 stop planting, 28-35 offer a type, 36-43 accept a type, 44-51 discard a type,
        /// 52-55 bohnus hand slots, 56 and 57 the two give questions, 58-65 refuse a type, 66 and
        /// 67 their negatives, for a total of 68.
        /// </summary>
        public static int PlantXinY = 0;
        public static int HarvestFieldY = PlantXinY + 8*3;
        public static int StopPlanting = HarvestFieldY + 3;
        public static int OfferGift = StopPlanting + 1; //Will indicate a giftType offer for each type X.
        public static int AcceptGift = OfferGift + 8; //follow with gift type X.
        public static int DiscardBean = AcceptGift + 8;
        /// <summary>
        /// Four slots: hand indices 0 to 2, and slot 3 for keeping every bohnus card.
        /// </summary>
        public static int DiscardBohnus = DiscardBean + 8;
        public static int GiveGiftFromHand = DiscardBohnus + 4;
        public static int GiveGiftBackOfHand = GiveGiftFromHand+1;
        public static int RefuseGift = GiveGiftBackOfHand+1; //follow with gift type X.
        public static int DontGiveGiftFromHand = RefuseGift + 8;
        public static int DontGiveGiftBackOfHand = DontGiveGiftFromHand+1;
        public static int NUM_MASTER_MOVES = DontGiveGiftBackOfHand+1;

        public NeuralNet net;
        /// <summary>
        /// Final scores are divided by this before scaling policy targets, so a score of 8 scales
        /// them by 1.
        /// </summary>
        readonly float SCORE_NORMALIZATION = 8f;
        private readonly int HISTORY_INDEX_SIZE = 100000; //artificial cap to max training corpus size. Important because when learning against self, old unrealistic corpus takes too long to pare down
        /// <summary>
        /// inputLog, outputLog and currentScoreDeltaLog are parallel: the same index holds one
        /// decision's features, its target and the score difference at that moment.
        /// </summary>
        private List<float[]> inputLog;
        public List<float[]> outputLog;
        public List<float> currentScoreDeltaLog;
        /// <summary>
        /// Running sum of how much probability the net gave to the choices the rules made.
        /// trainNetFromLog resets it to 0.
        /// </summary>
        public double predictionAccuracy;
        /// <summary>
        /// Exponential moving average of squared EV training error, seeded at 70 before any sample
        /// arrives.
        /// </summary>
        public double averageEvSquaredError;
        public bool train;
        bool displayThinking;
        readonly bool initializeNet;
        public bool useRules;
        public bool useEV;
        /// <summary>
        /// Next write slot in the logs. It wraps to 0 at HISTORY_INDEX_SIZE, which turns the logs
        /// into a ring buffer once they are full.
        /// </summary>
        public int currentHistoryIndex;
        public bool useExperienceHistory = true;
        /// <summary>
        /// Log slot where the current game's entries begin, used to find which rows trainNetFromLog
        /// should scale by this game's score.
        /// </summary>
        public int startGameHistoryIndex = 0;
        /// <summary>
        /// Chance, checked only while training, of replacing the normal choice with a uniformly
        /// random legal one.
        /// </summary>
        public double explorePercent = 0.0;
        public int difficultyLevel = 2;

        /// <summary>
        /// Builds the net from layerSizes (input, hidden layers, output) and loads weights from a
        /// file whose name encodes those sizes.
        /// </summary>
        public BDDNeuralNetworkAI(int[] layerSizes, bool userules=false, int difficulty = 2)
        {
            useRules = userules;
            difficultyLevel = difficulty;
            string sSizes = "";
            foreach (int size in layerSizes)
            {
                sSizes += size + "_";
            }
            // Each size is followed by an underscore, so sizes 273, 64 and 68 give the name ending
            // weights273_64_68_.csv.
            string weightsLocation = @"garvoVo.Logic.BDD.AI.NeuralNetwork.weights" + sSizes + ".csv";
            // When train is true, the same file name is resolved against a relative path into the
            // source tree, the same path trainNetFromLog saves to.
            if (train)
            {
                weightsLocation = @"..\..\..\..\..\Logic\Games\garvoVo.Logic.BDD\AI\NeuralNetwork\weights" + sSizes + ".csv";

            }
            // One learning rate per connection between consecutive layers, hence one fewer than
            // the layer count, each set to 0.00005 below.
            float[] alpha = new float[layerSizes.Count() - 1];
            NNNeuron.SQUASHING[] squashes = new NNNeuron.SQUASHING[layerSizes.Count()];
            for (int i = 0; i < squashes.Count(); i++)
            {
                // The first and last layers stay linear. Hidden layers use LIN_RECT when the net
                // has more than four layers and TANH otherwise, so sizes 273, 64, 68 give one TANH
                // hidden layer.
                if (i == 0 || i == squashes.Count() - 1)
                {
                    squashes[i] = NNNeuron.SQUASHING.LINEAR;
                }
                else if (squashes.Count() > 4)
                {
                    squashes[i] = NNNeuron.SQUASHING.LIN_RECT;
                }
                else
                {
                    squashes[i] = NNNeuron.SQUASHING.TANH;
                }
            }
            for (int i = 0; i < alpha.Count(); i++)
            {
                alpha[i] = 0.00005f;
            }
            // The second argument is the layer count minus the input and output layers.
            net = new NeuralNet(initializeNet, layerSizes.Count() - 2, layerSizes, alpha, squashes, weightsLocation, new CoreClrRandom(), !train);
            inputLog = new List<float[]>();
            outputLog = new List<float[]>();
            currentScoreDeltaLog = new List<float>();
            predictionAccuracy = 0;
            averageEvSquaredError = 70;
            currentHistoryIndex = startGameHistoryIndex = 0;
        }

        /// <summary>
        /// Hand planting offers three kinds of move: plant the front hand card, harvest a field, or
        /// stop. Stop is offered only once exactly one card has been planted this turn.
        /// </summary>
        public void DoHandPlantingPhase(Game game, IBDDMessageManager messageManager, Guid playerId)
        {
            List<int> moves = new List<int>();
            foreach (int move in BaseAILogic.GetAllHandPlantingPhaseChoices(game, playerId))
            {
                // A bean of type 2 planted in field 1 becomes move 0 + 2 * 3 + 1 = 7. The card
                // type comes from Hand[0] because only the front card is planted.
                moves.Add(PlantXinY + ((int)game.Players[playerId].Hand[0])*3 + move);
            }
            if (game.CardsPlanted == 1)
            {
                moves.Add(StopPlanting);
            }
            foreach (int field in BaseAILogic.GetAllEvaluationChoices(game, playerId))
            {
                moves.Add(HarvestFieldY + field);
            }
            int chosenMove = chooseMasterMove(moves, game, game.Players[playerId]);
            // Decoding follows the index ranges: below 24 is a plant, so subtracting the same type
            // offset leaves the field, 24 to 26 is a harvest, and 27 ends the turn.
            if (chosenMove < HarvestFieldY)
            {
                messageManager.RequestPlaceHandPlant(playerId, chosenMove - PlantXinY - ((int)game.Players[playerId].Hand[0]) * 3);
            }
            else if (chosenMove < StopPlanting)
            {
                messageManager.RequestEvaluateField(playerId, chosenMove - HarvestFieldY);
            }
            else //stopPlanting
            {
                messageManager.RequestEndTurn(playerId);
            }
        }


        public void DoGiftingPhase(Game game, IBDDMessageManager messageManager, Guid playerId)
        {

            // Legal gifting choices are bean type numbers, shifted by OfferGift into the 28-35
            // range and shifted back before being sent.
            List<int> legalMasterMoves = BaseAILogic.GetAllGiftingPhaseChoices(game, playerId);
            List<int> moves = new List<int>();
            foreach (int move in legalMasterMoves)
            {
                moves.Add(OfferGift + move);
            }
            int chosenMove = chooseMasterMove(moves, game, game.Players[playerId]);
            messageManager.RequestCompleteInteger(playerId, chosenMove - OfferGift);
        }

        /// <summary>
        /// Gift planting lists each pending gift either as a plant on a field or as a discard, plus
        /// harvest moves. Moves are indexed by bean type, so two pending gifts of the same type
        /// share one index.
        /// </summary>
        public void DoGiftPlantingPhase(Game game, IBDDMessageManager messageManager, Guid playerId)
        {
            List<KeyValuePair<int, int>> legalMasterMoves = BaseAILogic.GetAllGiftPlantingPhaseChoices(game, playerId);
            List<int> moves = new List<int>();
            foreach (KeyValuePair<int, int> pair in legalMasterMoves)
            {
                // A negative Value in the legal pair marks a discard of the gift at list position
                // Key.
                if (pair.Value < 0)
                {//discard
                    moves.Add(DiscardBean + (int)game.GiftsToPlace[playerId][pair.Key]);//discard chosen gift no matter which index it's in
                }
                else
                {//plant on pair.Value
                    moves.Add(PlantXinY + (int)game.GiftsToPlace[playerId][pair.Key] * 3 + pair.Value);
                }
            }
            foreach (int field in BaseAILogic.GetAllEvaluationChoices(game, playerId))
            {
                moves.Add(HarvestFieldY + field);
            }
            int chosenMove = chooseMasterMove(moves, game, game.Players[playerId]);
            if (chosenMove < HarvestFieldY)
            {
                // Move 7 decodes to type 7 / 3 = 2 and field 7 % 3 = 1. IndexOf then sends the
                // first pending gift of that type.
                int color = ((chosenMove - PlantXinY) / 3);
                int giftPosition = ((chosenMove - PlantXinY) % 3);
                messageManager.RequestCompleteInteger2(playerId, game.GiftsToPlace[playerId].IndexOf((BeanType)color), giftPosition);
            }
            else if (chosenMove < StopPlanting)
            {
                messageManager.RequestEvaluateField(playerId, chosenMove - HarvestFieldY);
            }
            else //discard last gift of the chosen type.
            {
                // Anything at or above StopPlanting here is a discard in the 44-51 range, because
                // stop is never added to this move list.
                int color = chosenMove - DiscardBean;
                messageManager.RequestCompleteInteger2(playerId, game.GiftsToPlace[playerId].LastIndexOf((BeanType)color), -1);
            }
        }

        public void DoAcceptGift(Game game, IBDDMessageManager messageManager, Guid playerId, BeanType offeredType)
        {
            // Accepting type t asks about index 36 + t. chooseMasterBoolean pairs it with refuse
            // index 58 + t.
            int acceptIndex = AcceptGift + (int)offeredType;
            bool decision = chooseMasterBoolean(acceptIndex, game, game.Players[playerId]);
            messageManager.RequestCompleteBoolean(playerId, decision);
        }

        public void DoDiscardBohnus(Game game, IBDDMessageManager messageManager, Guid playerId)
        {
            // A legal choice of -1, meaning keep every card, is mapped to slot 3 and mapped back
            // to -1 when sent.
            List<int> legalMasterMoves = BaseAILogic.GetAllDiscardBohnusChoices(game, playerId);
            List<int> moves = new List<int>();
            foreach (int handIndex in legalMasterMoves)
            {
                if (handIndex < 0)
                {
                    moves.Add(DiscardBohnus + 3);
                }
                else
                {
                    moves.Add(DiscardBohnus + handIndex);
                }
            }
            int chosenMove = chooseMasterMove(moves, game, game.Players[playerId]);
            if (chosenMove == 3 + DiscardBohnus)
            {
                messageManager.RequestCompleteInteger(playerId, -1);
            }
            else
            {
                messageManager.RequestCompleteInteger(playerId, chosenMove - DiscardBohnus);
            }
        }

        public void DoEndTurn(Game game, IBDDMessageManager messageManager, Guid playerId)
        {
            messageManager.RequestEndTurn(playerId);
        }

        /// <summary>
        /// Makes up to two yes/no net decisions and then sends one key from the legal list, with a
        /// flag saying whether the gift is given.
        /// </summary>
        public void DoChooseExactCardToGift(Game game, IBDDMessageManager messageManager, Guid playerId, BeanType cardType)
        {
            List<KeyValuePair<int, bool>> legalChoices = BaseAILogic.GetChooseExactCardToGiftChoices(game, playerId, cardType);
            //ignore "no legal choices" case, since we never get there from a hitt.
            bool includesGiftFromHand = !legalChoices.First().Value;
            int numLegalFieldChoices = legalChoices.Count - (includesGiftFromHand?1:0);
            bool wantToGiveFromHand = legalChoices.First().Value;
            bool giveFromInsideOfHand = numLegalFieldChoices>1;
            // The first question is asked only when both kinds of entry exist. Otherwise
            // wantToGiveFromHand keeps the first entry's Value.
            if (includesGiftFromHand && numLegalFieldChoices > 0)
            {
                wantToGiveFromHand = chooseMasterBoolean(GiveGiftFromHand, game, game.Players[playerId]);
            }
            // The second question is asked only when there are at least two field choices.
            // Otherwise giveFromInsideOfHand keeps its default of numLegalFieldChoices > 1.
            if (wantToGiveFromHand && numLegalFieldChoices > 1)
            {
                giveFromInsideOfHand = chooseMasterBoolean(GiveGiftBackOfHand, game, game.Players[playerId]);
            }
            if (wantToGiveFromHand)
            {
                // Choosing the back of the hand takes the last entry's key. Otherwise it takes the
                // first field choice, which is index 1 when index 0 is the counted-apart entry.
                int fieldToHarvest = giveFromInsideOfHand ? legalChoices.Last().Key : legalChoices[includesGiftFromHand ? 1 : 0].Key;
                messageManager.RequestCompleteIntegerBoolean(playerId, fieldToHarvest, true);
            }
            else
            {
                messageManager.RequestCompleteIntegerBoolean(playerId, legalChoices[0].Key, false);
            }
        }

        #region evaluation functions

        /// <summary>
        /// Writes a one-hot style feature vector of fixed length in fixed blocks. startIndex walks
        /// the blocks and must end at exactly NUM_INPUTS - 1, or the method throws.
        /// </summary>
        public void UpdateInputs(Game game, Player player)
        {
            //IMPORTANT: Make sure you update NUM_INPUTS!
            float[] inputs = new float[NUM_INPUTS - 1];//Subtract 1 for "channel 0"
            //[0,0-10] min values: remaining cards in draw deck.
            if (game.BeanCardDeck.Count > 68)//only possible at game start
                inputs[0] = 1;
            else if (game.BeanCardDeck.Count > 58)//note exact numbers depend on number of players.
                inputs[1] = 1;
            else if (game.BeanCardDeck.Count > 48)
                inputs[2] = 1;
            else if (game.BeanCardDeck.Count > 38)
                inputs[3] = 1;
            else if (game.BeanCardDeck.Count > 28)
                inputs[4] = 1;
            else if (game.BeanCardDeck.Count > 23)
                inputs[5] = 1;
            else if (game.BeanCardDeck.Count > 18)
                inputs[6] = 1;
            else if (game.BeanCardDeck.Count > 13)
                inputs[7] = 1;
            else if (game.BeanCardDeck.Count > 8)
                inputs[8] = 1;
            else if (game.BeanCardDeck.Count > 3)
                inputs[9] = 1;
            else //if <=3: only 3 turns left!
                inputs[10] = 1;

            // Four hand-position blocks of 9 slots each: slots 0-7 mark the card's type and slot 8
            // marks an empty position.
            int startIndex = 11;
            for (int i = 0; i < 4; i++)
            {
                if (player.Hand.Count() <= i)
                    inputs[startIndex + 8] = 1;
                else
                    inputs[startIndex + (int)player.Hand[i]] = 1;
                startIndex += 9;
            }

            // One slot flags a hand longer than four cards, then 8 slots mark every type held in
            // hand. For the turn player, the types on the table's Gifts list are marked in the
            // same 8 slots.
            if (player.Hand.Count() > 4)
                inputs[startIndex] = 1;
            startIndex++;

            foreach (BeanType gift in player.Hand)
            {
                inputs[startIndex + (int)gift] = 1;
            }
            if (player.Id == game.TurnPlayer)
            {
                foreach (BeanType gift in game.Gifts)
                {
                    inputs[startIndex + (int)gift] = 1;
                }
            }
            startIndex += 8;

            // Each own field takes 38 slots: 11 for the card count capped at 10, 9 for the top
            // type (an empty field uses TYPEAMOUNT in the ninth slot), and 6 per bohnus card for
            // up to three cards.
            for (int field = 0; field < 3; field++)
            {
                List<BeanType> theField = player.Fields[field];
                inputs[startIndex + Math.Min(10, theField.Count)] = 1;
                startIndex += 11;

                BeanType fieldType = BeanType.TYPEAMOUNT;
                if (theField.Count > 0)
                {
                    fieldType = theField.Last();
                }
                inputs[startIndex + (int)fieldType] = 1;
                startIndex += 9;

                foreach (BohnusCard bohnusInHand in player.BohnusCardsHand)
                {
                    bool completeTopCardImplied=false;

                    int numCardsNeeded = BaseAILogic.cardsNeededToCompleteBohnus(
                        bohnusInHand.BitSequence,
                        player.FieldBitSequences[field],
                        bohnusInHand.SequenceTotalLength,
                        theField.Count,
                        fieldType,
                        out completeTopCardImplied);
                    // The first of the 5 distance slots is set both for an impossible bohnus and
                    // for one needing 0 cards. A need of 4 or more shares the last slot.
                    if (numCardsNeeded < 0)
                    {
                        inputs[startIndex] = 1;//impossible.
                    }
                    else
                    {
                        inputs[startIndex + Math.Min(4, numCardsNeeded)] = 1;
                    }
                    startIndex += 5;
                    if (completeTopCardImplied)
                    {
                        inputs[startIndex] = 1;
                    }
                    startIndex += 1;
                }
            }
            // A player with fewer than three bohnus cards writes fewer per-field blocks. This skip
            // of 3 fields * 6 slots per missing card keeps the total width at 114.
            startIndex += 18 * (3 - player.BohnusCardsHand.Count);//filling in blank inputs
            // The other seat is whichever of PlayerOneID and PlayerTwoID is not this player.
            Player adversary = game.Players[game.PlayerOneID];
            if (player.Id == adversary.Id)
                adversary = game.Players[game.PlayerTwoID];

            // All three opponent fields write into one 39-slot block without advancing startIndex.
            // It marks the types on top of any field, then the top types that are one or two cards
            // short of completing one of this player's bohnus cards, split by the
            // implied-completion flag.
            for (int field = 0; field < 3; field++)
            {
                List<BeanType> theField = adversary.Fields[field];
                BeanType fieldType = BeanType.TYPEAMOUNT;
                if (theField.Count > 0)
                {
                    fieldType = theField.Last();
                }
                inputs[startIndex + (int)fieldType] = 1;

                foreach (BohnusCard bohnusInHand in player.BohnusCardsHand)
                {
                    bool completeTopCardImplied = false;

                    int numCardsNeeded = BaseAILogic.cardsNeededToCompleteBohnus(
                        bohnusInHand.BitSequence,
                        adversary.FieldBitSequences[field],
                        bohnusInHand.SequenceTotalLength,
                        theField.Count,
                        fieldType,
                        out completeTopCardImplied);
                    if (numCardsNeeded == 1)
                    {
                        if (!completeTopCardImplied)
                        {
                            inputs[startIndex + 9 + (int)fieldType] = 1;
                        }
                        else
                        {
                            inputs[startIndex + 9 + 8 + (int)fieldType] = 1;
                        }
                    }
                    else if (numCardsNeeded == 2)
                    {
                        if (!completeTopCardImplied)
                        {
                            inputs[startIndex + 9 + 8 + 7 + (int)fieldType] = 1;
                        }
                        else
                        {
                            inputs[startIndex + 9 + 8 + 7 + 8 + (int)fieldType] = 1;
                        }
                    }
                }
            }
            startIndex += 39;

            //GamePhase
            if (game.GamePhase == GamePhase.HandPlantingPhase)
            {
                inputs[startIndex + game.CardsPlanted] = 1;
            }
            startIndex += 2;

            // Gifting adds 17 slots: a phase flag, 8 for gift cards whose OfferReceiver is still
            // empty, and 8 for the type currently being asked about when the round awaits a yes/no
            // reply. Other phases skip all 17.
            if (game.GamePhase == GamePhase.GiftingPhase)
            {
                inputs[startIndex] = 1;
                startIndex++;

                for (int i = 0; i < 8; i++)
                {
                    if (game.GiftCards[i].OfferReceiver == Guid.Empty)
                        inputs[startIndex + i] = 1;

                }
                startIndex += 8;

                if (game.RoundDescription.ReplyType == ReplyType.Bool)
                {
                    inputs[startIndex + (int)game.CurrentGiftCard] = 1;
                }
                startIndex += 8;
                
            }
            else
            {
                startIndex += 1 + 8 + 8; //blank inputs
            }

            // Gift list: the player's pending gifts during gift planting, otherwise the table's
            // Gifts. Pick p of type t sets slot p * 8 + t, so the first four picks fill 32 slots.
            List<int> gifts = new List<int>();
            if (game.GamePhase == GamePhase.GiftPlantingPhase)
            {
                foreach (BeanType type in game.GiftsToPlace[player.Id])
                    gifts.Add((int)type);
            }
            else
            {
                foreach (BeanType type in game.Gifts)
                    gifts.Add((int)type);
            }

            for (int pick = 0; pick < gifts.Count; pick++)
            {
                inputs[startIndex + gifts[pick] + pick*8] = 1;
            }
            startIndex += 32;
            // During gift planting, one of 3 slots records the pending gift count: 1 sets the
            // first, 2 the second, and 3 or more the third.
            if(gifts.Count>0 && game.GamePhase == GamePhase.GiftPlantingPhase)
                inputs[startIndex-1+Math.Min(3,gifts.Count)]=1;
            startIndex += 3;

            // The next 8 slots mark the types the turn player may still discard, before any
            // discard this turn. The first gift is skipped unless FirstGiftDiscardable is set.
            if (game.GamePhase == GamePhase.GiftPlantingPhase && game.DiscardedGift == false && player.Id==game.TurnPlayer)
            {
                for (int i = game.FirstGiftDiscardable ? 0 : 1; i < gifts.Count; i++)
                    inputs[startIndex + gifts[i]] = 1;
            }
            startIndex += 8;

            if (game.GamePhase == GamePhase.DrawPhase)
            {
                inputs[startIndex] = 1;
            }
            startIndex++;


            // Catches a layout change made without updating NUM_INPUTS. The counted blocks sum to
            // 11 + 36 + 1 + 8 + 114 + 39 + 2 + 17 + 32 + 3 + 8 + 1 = 272.
            if (startIndex != NUM_INPUTS - 1)
            {
                throw new Exception("Wrong number of inputs!");
            }
            net.setInputs(inputs);
        }

        /// <summary>
        /// Returns one master index from legalMasterMoves. With rules off it samples from a
        /// mean-centred softmax of the net's outputs, or takes the argmax in EV mode. With rules on
        /// it uses the phase's rule method and scores the net's agreement. Non-forced choices are
        /// logged for training.
        /// </summary>
        public int chooseMasterMove(List<int> legalMasterMoves, Game game, Player thinkingPlayer)
        {
            double[] moveWeights = new double[NUM_MASTER_MOVES];
            double totalWeight = 0;

            #region legal checking
            // A single legal move returns at once, so forced moves never reach the net or the
            // training log.
            if (legalMasterMoves.Count == 0)
            {
                throw new Exception("No legal moves!");
            }
            else if (legalMasterMoves.Count == 1)
            {
                return legalMasterMoves[0];
            }
            #endregion

            // Score difference at decision time: coins plus a hundredth of the copper score, minus
            // the same for the opponent. For example, 5 coins and 20 copper against 3 coins and 50
            // copper gives 5.2 - 3.5 = 1.7.
            float expectedScoreChange = 0;
            if (useEV)
            {
                Player adversary;
                if(thinkingPlayer.Id == game.PlayerOneID)
                {
                    adversary = game.Players[game.PlayerTwoID];
                }
                else
                {
                    adversary = game.Players[game.PlayerOneID];
                }
                expectedScoreChange = thinkingPlayer.Coins + .01f * CardController.GetCopperScore(thinkingPlayer);
                expectedScoreChange -= (adversary.Coins + .01f * CardController.GetCopperScore(adversary));
            }
            int evChosenMove = -999;
            double evHighValue = -9999999;
            // The net is also run when rules decide during training, so the rule choice can be
            // logged with the net's probabilities as the baseline.
            if (!useRules || train)
            {
                #region neural net

                UpdateInputs(game, thinkingPlayer);
                net.refreshAll(legalMasterMoves);


                // sum ends as the mean output over legal moves. evChosenMove tracks the
                // highest-output legal move.
                double sum = 0;
                foreach (int i in legalMasterMoves)
                {
                    sum += net.outputs[i].output / (double)legalMasterMoves.Count;
                    if (net.outputs[i].output > evHighValue)
                    {
                        evHighValue = net.outputs[i].output;
                        evChosenMove = i;
                    }
                }

                // Each weight is exp(output - mean). For outputs 1 and 3 the mean is 2, the
                // weights are 0.368 and 2.718, and the second move gets about 88%. Unlisted moves
                // keep weight 0.
                foreach (int i in legalMasterMoves)
                {
                    moveWeights[i] = Math.Exp(net.outputs[i].output - sum);
                    totalWeight += moveWeights[i];
                }

                if (displayThinking)
                {
                    foreach (int i in legalMasterMoves)
                    {
                        Console.WriteLine("{0}  {1}%", i, 100.0 * moveWeights[i] / totalWeight);
                    }
                }
                #endregion
            }
            if (!useRules)
            {
                // Exploration picks uniformly and logs the random choice with the net's weights,
                // so training still uses the net's probabilities.
                if (train && game.Random.NextDouble() < explorePercent)
                {
                    int totallyFinalChoice = legalMasterMoves[game.Random.Next(legalMasterMoves.Count)];
                    logInputsAndDecision(totallyFinalChoice, legalMasterMoves, moveWeights, totalWeight, expectedScoreChange);
                    return totallyFinalChoice;
                }
                if (useEV)
                {
                    logInputsAndDecision(evChosenMove, legalMasterMoves, moveWeights, totalWeight, expectedScoreChange);
                    return evChosenMove;
                }
                // An output large enough to overflow exp makes the total infinite. The argmax is
                // then returned without logging.
                if (Double.IsInfinity(totalWeight))
                {
                    //problems when the move weight is huge, and doesn't get decayed.  Value decay probably fixes this anyway
                    return evChosenMove;
                }

                // Roulette selection: a point uniform in [0, totalWeight) is walked down the legal
                // moves until it falls inside one move's weight.
                double rngRemainder = totalWeight*game.Random.NextDouble();
                foreach (int i in legalMasterMoves)
                {
                    if (rngRemainder < moveWeights[i])
                    {
                        logInputsAndDecision(i, legalMasterMoves, moveWeights, totalWeight, expectedScoreChange);
                        return i;
                    }
                    rngRemainder -= moveWeights[i];
                }
                throw new Exception("Something wrong with assigning weights");
            }

            #region rules
            // Rule path: each game phase has its own rule method. The GiftingPhase case discards
            // the gift value it computes.
            int chosenMove=-1;
            switch (game.GamePhase)
            {
                case GamePhase.HandPlantingPhase:
                    chosenMove = chooseRulesHandPlanting(legalMasterMoves, game, thinkingPlayer);
                    break;
                case GamePhase.GiftingPhase:
                    int giftValue = 0;
                    chosenMove = chooseRulesGiftOffer(legalMasterMoves, game, thinkingPlayer, out giftValue);
                    break;
                case GamePhase.GiftPlantingPhase:
                    chosenMove = chooseRulesGiftPlanting(legalMasterMoves, game, thinkingPlayer);
                    break;
                case GamePhase.DrawPhase:
                    chosenMove = chooseRulesDiscardBohnus(legalMasterMoves, game, thinkingPlayer);
                    break;
                default:
                    throw new Exception("Unrecognized game phase");
            }
            // An infinite weight counts as full agreement between net and rules. Otherwise the
            // net's probability for the rule's choice is added.
            if (Double.IsInfinity(moveWeights[chosenMove]))
            {
                predictionAccuracy += 1;
            }
            else
            {
                predictionAccuracy += moveWeights[chosenMove] / totalWeight;
            }
            logInputsAndDecision(chosenMove, legalMasterMoves, moveWeights, totalWeight, expectedScoreChange);
            return chosenMove;
            #endregion
        }

        /// <summary>
        /// Decides one yes/no master question. masterIndex must be an accept index,
        /// GiveGiftFromHand or GiveGiftBackOfHand, and each maps to a matching no index. The yes
        /// probability is the sigmoid of the net's yes output.
        /// </summary>
        public bool chooseMasterBoolean(int masterIndex, Game game, Player thinkingPlayer)
        {
            float expectedScoreChange = 0;
            if (useEV)
            {
                Player adversary;
                if (thinkingPlayer.Id == game.PlayerOneID)
                {
                    adversary = game.Players[game.PlayerTwoID];
                }
                else
                {
                    adversary = game.Players[game.PlayerOneID];
                }
                expectedScoreChange = thinkingPlayer.Coins + 0.01f * CardController.GetCopperScore(thinkingPlayer);
                expectedScoreChange -= (adversary.Coins + 0.01f * CardController.GetCopperScore(adversary));
            }
            // The no index for accept type t is 58 + t. The two give questions map to 66 and 67,
            // and any other index throws.
            int falseIndex;
            if (masterIndex >= AcceptGift && masterIndex < AcceptGift + 8)
            {
                falseIndex = (RefuseGift + masterIndex - AcceptGift);
            }
            else if (masterIndex == GiveGiftFromHand)
            {
                falseIndex = DontGiveGiftFromHand;
            }
            else if (masterIndex == GiveGiftBackOfHand)
            {
                falseIndex = DontGiveGiftBackOfHand;
            }
            else
            {
                throw new Exception("Unrecognized master index");
            }

            double trueWeight = 0;
            if (!useRules || train)
            {
                List<int> masterMoves = new List<int>();
                masterMoves.Add(masterIndex);
                UpdateInputs(game, thinkingPlayer);
                net.refreshAll(masterMoves);
                // Sigmoid: an output of 0 gives 0.5 and an output of 2 gives about 0.88.
                trueWeight = 1/(1+Math.Exp(-net.outputs[masterIndex].output));
                if (displayThinking)
                {
                    Console.WriteLine("{0}   {1}%", masterIndex, 100.0 * trueWeight);
                }
            }
            bool wantIt;
            if (!useRules)
            {
                if (train && game.Random.NextDouble() < explorePercent)
                {
                    wantIt = game.Random.NextDouble() < .5;
                }
                else if(useEV)
                {
                    // EV mode answers yes when the yes output beats the no output. The policy mode
                    // below samples yes with probability trueWeight.
                    wantIt = net.outputs[masterIndex].output > net.outputs[falseIndex].output;
                }
                else
                {
                    wantIt = (game.Random.NextDouble()) < trueWeight;
                }
            }
            else
            {
                if (masterIndex >= AcceptGift && masterIndex < AcceptGift + 8) //ACCEPT_GIFT
                {
                    // Accepting is judged against the value of the player's own best gift offer:
                    // that value is the threshold, and the gift is accepted if planting it on any
                    // field scores at least that much.
                    int acceptGiftValue = -999;
                    List<int> legalMasterMoves = BaseAILogic.GetAllGiftingPhaseChoices(game, thinkingPlayer.Id);
                    for (int i = 0; i < legalMasterMoves.Count; i++)
                    {
                        legalMasterMoves[i] += OfferGift;
                    }
                    chooseRulesGiftOffer(legalMasterMoves, game, thinkingPlayer, out acceptGiftValue);

                    // Difficulty shifts the threshold by (2 - difficulty) * 10: difficulty 1
                    // raises it by 10, difficulty 3 lowers it by 10, and difficulty 2 leaves it
                    // unchanged.
                    acceptGiftValue += (2 - difficultyLevel)*10;
                    wantIt = false;
                    for (int i = 0; i < 3 && !wantIt; i++)
                    {
                        wantIt = cardPlantingValue(thinkingPlayer, game, i, (int)game.CurrentGiftCard) >= acceptGiftValue;
                    }
                }
                else if (masterIndex == GiveGiftFromHand)
                {
                    // The answer is yes unless planting the current gift type on some field would
                    // bring that field closer to a bohnus than it is now.
                    wantIt = true;
                    for (int i = 0; i < 3; i++)
                    {
                        int bigBohnusFactor = bohnusDistanceFactor(thinkingPlayer, i, -1);
                        if (bohnusDistanceFactor(thinkingPlayer, i, (int)game.CurrentGiftCard) < bigBohnusFactor)
                        {
                            wantIt = false;
                            break;
                        }
                    }
                }
                else if (masterIndex == GiveGiftBackOfHand)
                {
                    // The answer is yes as soon as any field gives the current gift type a
                    // positive planting value.
                    wantIt = false;
                    for (int i = 0; i < 3; i++)
                    {
                        if (cardPlantingValue(thinkingPlayer, game, i, (int)game.CurrentGiftCard) > 0)
                        {
                            wantIt = true;
                            break;
                        }
                    }
                }
                else
                {
                    throw new Exception("Unrecognized master index");
                }
                // Agreement score: the net's probability of the answer the rules gave.
                if (wantIt)
                    predictionAccuracy += trueWeight;
                else
                    predictionAccuracy += 1 - trueWeight;
            }
            logInputsAndBoolean(masterIndex, wantIt, trueWeight, expectedScoreChange);
            
            return wantIt;
        }

        /// <summary>
        /// Plants the front hand card on the field with the highest planting value. This happens
        /// for the first card of the turn, or for a later card scoring at least 5. If planting
        /// there is illegal, that field is harvested instead. Otherwise, or with an empty hand, the
        /// turn stops.
        /// </summary>
        private int chooseRulesHandPlanting(List<int> legalMasterMoves, Game game, Player thinkingPlayer)
        {
            if (thinkingPlayer.Hand.Count > 0)
            {
                int[] fieldDistances = new int[3];
                int card = (int)thinkingPlayer.Hand[0];
                int bestScore = -999;
                int bestField = -1;
                for (int i = 0; i < 3; i++)
                {
                    fieldDistances[i] = cardPlantingValue(thinkingPlayer, game, i, card);
                    if (fieldDistances[i] > bestScore)
                    {
                        bestScore = fieldDistances[i];
                        bestField = i;
                    }
                }
                if (game.CardsPlanted == 0 || bestScore >= 5)
                {
                    int planting = PlantXinY + card * 3 + bestField;
                    if (legalMasterMoves.Contains(planting))
                    {
                        return planting;
                    }
                    return HarvestFieldY + bestField;
                }
            }
            return StopPlanting;
        }

        /// <summary>
        /// Scores every legal offer and returns the best as a master index. The best score is also
        /// returned through giftValue, which the accept rule uses as its threshold.
        /// </summary>
        private int chooseRulesGiftOffer(List<int> legalMasterMoves, Game game, Player thinkingPlayer, out int giftValue)
        {
            int bestGift = -1;
            int bestValue = -999;
            foreach (int move in legalMasterMoves)
            {
                int gift = move - OfferGift;
                // The base score is -35 plus the type number, so higher types score slightly
                // higher. Cards that match tops of anyone's fields are penalised.
                int value = -35 + gift;
                value += matchingAnyPenalty(game, gift, thinkingPlayer);

                // A type found neither among the turn player's table gifts nor in hand costs 40
                // below difficulty 2 and 12 otherwise. For type 3 at difficulty 2 with no match
                // penalty, the score is -35 + 3 - 12 = -44.
                if (!(thinkingPlayer.Id == game.TurnPlayer && game.Gifts.Contains((BeanType)gift)) &&
                        !thinkingPlayer.Hand.Contains((BeanType)gift))
                {
                    value -= (difficultyLevel<2 ? 40 : 12);
                }
                else
                {
                    // For a type the player holds, giving it up costs 15, 8 or 4 when it is 0, 1
                    // or 2 cards from one of the player's bohnus cards. It gains 10 when the
                    // opponent's bohnus distance for it is 0, and loses 3 more when it would come
                    // from the hand rather than the table.
                    int bohnusDistance = lowestBohnusDistance(thinkingPlayer, gift);
                    //basic penalty for not finishing a bohnus card.
                    if (bohnusDistance == 0)
                        value -= 15;
                    else if (bohnusDistance == 1)
                        value -= 8;
                    else if (bohnusDistance == 2)
                        value -= 4;

                    Player adversary = game.Players[game.PlayerOneID];
                    if (thinkingPlayer.Id == adversary.Id)
                        adversary = game.Players[game.PlayerTwoID];
                    if (lowestBohnusDistance(adversary, gift) == 0)
                        value += 10;
                    //impose some cost of losing coins if we send our card.
                    if (!(thinkingPlayer.Id == game.TurnPlayer && game.Gifts.Contains((BeanType)gift)))
                    {
                        value -= 3;
                    }
                }
                // With no empty or fully paid field, giving away the front hand card is worth 7
                // and the second card 4, since those cards would otherwise force planting.
                if (!haveEmptyOrValue4Field(thinkingPlayer, game))
                {
                    if (thinkingPlayer.Hand.Count > 0 && (int)thinkingPlayer.Hand[0] == gift)
                        value += 7;
                    else if (thinkingPlayer.Hand.Count > 1 && (int)thinkingPlayer.Hand[1] == gift)
                        value += 4;
                }
                if (value > bestValue)
                {
                    bestValue = value;
                    bestGift = gift;
                }
            }
            // When no player has an empty field, the reported value is raised by 5. This changes
            // only giftValue, not which gift is chosen.
            if (!anyEmptyFields(game))
            {
                bestValue += 5;
            }
            giftValue = bestValue;
            return bestGift + OfferGift;
        }



        /// <summary>
        /// Tries every pending gift on every field and keeps the pair with the highest planting
        /// value. When even that pair scores below 0, a discard is preferred where one is legal.
        /// Otherwise the pair is planted, or its field is harvested if the plant is illegal.
        /// </summary>
        private int chooseRulesGiftPlanting(List<int> legalMasterMoves, Game game, Player thinkingPlayer)
        {
            int maxGiftRuleScore = -999;
            int giftChoice = -1;
            int bestFieldIndex = -1;
            for (int pick = 0; pick < game.GiftsToPlace[thinkingPlayer.Id].Count; pick++)
            {
                int gift = (int)game.GiftsToPlace[thinkingPlayer.Id][pick];
                for (int i = 0; i < 3; i++)
                {
                    int value = cardPlantingValue(thinkingPlayer, game, i, gift);
                    if (value > maxGiftRuleScore)
                    {
                        maxGiftRuleScore = value;
                        giftChoice = pick;
                        bestFieldIndex = i;
                    }
                }
            }
            if (maxGiftRuleScore < 0)
            {
                if (game.GiftsToPlace[thinkingPlayer.Id].Count == 1)
                {
                    if (legalMasterMoves.Contains(DiscardBean + (int)game.GiftsToPlace[thinkingPlayer.Id][0]))
                    {
                        return DiscardBean + (int)game.GiftsToPlace[thinkingPlayer.Id][0];
                    }
                }
                else if (game.GiftsToPlace[thinkingPlayer.Id].Count == 2)
                {
                    // With two gifts, 1 - giftChoice indexes the other gift. The best gift is
                    // discarded only when discarding the other one is illegal and discarding this
                    // one is legal.
                    if (!legalMasterMoves.Contains(DiscardBean + (int)game.GiftsToPlace[thinkingPlayer.Id][1 - giftChoice]))
                    {
                        if (legalMasterMoves.Contains(DiscardBean + (int)game.GiftsToPlace[thinkingPlayer.Id][giftChoice]))
                        {
                            return DiscardBean + (int)game.GiftsToPlace[thinkingPlayer.Id][giftChoice];
                        }
                    }
                }
            }
            if (legalMasterMoves.Contains(PlantXinY + 3 * (int)game.GiftsToPlace[thinkingPlayer.Id][giftChoice] + bestFieldIndex))
            {
                return PlantXinY + 3 * (int)game.GiftsToPlace[thinkingPlayer.Id][giftChoice] + bestFieldIndex;
            }
            return HarvestFieldY + bestFieldIndex;
        }

        /// <summary>
        /// Discards the bohnus card with the worst progress when its score is above 5, and
        /// otherwise keeps all cards (slot 3). A card needing 3 more cards scores 6 and is
        /// discarded, while needing 2 with the implied flag scores 5 and is kept.
        /// </summary>
        private int chooseRulesDiscardBohnus(List<int> legalMasterMoves, Game game, Player thinkingPlayer)
        {
            int bestValue = -999;
            int bestHandIndex = -1;
            for (int handIndex = 0; handIndex < thinkingPlayer.BohnusCardsHand.Count; handIndex++)
            {
                int value = discardBohnusScore(thinkingPlayer, thinkingPlayer.BohnusCardsHand[handIndex]);
                if (value > bestValue)
                {
                    bestValue = value;
                    bestHandIndex = handIndex;
                }
            }
            if (bestValue > 5)
                return DiscardBohnus + bestHandIndex;
            else
                return DiscardBohnus + 3;
        }

        /// <summary>
        /// Adds -8 for each player with a field topped by this type. A player without such a field
        /// gets -5 instead if some field is topped by the type one lower. For example, a match on
        /// one side and a one-lower top on the other total -13.
        /// </summary>
        private int matchingAnyPenalty(Game game, int card, Player thinkingPlayer)
        {
            int penalty = 0;
            foreach (KeyValuePair<Guid, Player> pair in game.Players)
            {
                bool topMinus1 = false;
                foreach (List<BeanType> field in pair.Value.Fields)
                {
                    if (field.Count > 0)
                    {
                        int top = (int)field.Last();
                        if (top == card)
                        {
                            penalty -= 8;
                            // On an exact match the flag is cleared and the loop stops, so a
                            // single player is never penalised both ways.
                            topMinus1 = false;
                            break;
                        }
                        if (top == card - 1)
                            topMinus1 = true;
                    }
                }
                if (topMinus1)
                {
                    penalty -= 5;
                }
            }
            return penalty;
        }

        /// <summary>
        /// Checks every field of every player, not just the given one.
        /// </summary>
        private bool anyEmptyFields(Game game)
        {
            foreach (KeyValuePair<Guid, Player> pair in game.Players)
            {
                foreach (List<BeanType> field in pair.Value.Fields)
                {
                    if (field.Count == 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts a field as done when its size reaches the key of the last Beanometer entry, which
        /// is the highest payout step.
        /// </summary>
        private bool haveEmptyOrValue4Field(Player player, Game game)
        {
            foreach (List<BeanType> field in player.Fields)
            {
                if (field.Count == 0)
                    return true;
                if (game.BeanCardTemplates[(int)field.Last()].Beanometer.Last().Key <= field.Count)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns -999 for an empty field, and for a one-card field unless every field holds
        /// exactly one card. Otherwise the penalty is (-8-8*payout)*(3-difficulty): a payout of 2
        /// at difficulty 2 gives -24. Top payouts (4, or 3 for the garden bean) cost nothing, and a
        /// nearby bohnus adds -12/-6/-3.
        /// </summary>
        private int harvestPenalty(Player player, Game game, int fieldIndex)
        {
            int fieldCount = player.Fields[fieldIndex].Count;
            if (fieldCount == 0)
                return -999;
            // A one-card field can be harvested only when every field holds exactly one card.
            // Otherwise -999 rules it out.
            if (fieldCount == 1)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (player.Fields[i].Count != 1)
                        return -999;
                }
            }
            BeanType beanType = player.Fields[fieldIndex].Last();
            BeanCard card = game.BeanCardTemplates[(int)beanType];
            int finalBeanscore = 0;
            // The Beanometer is walked in order, keeping the payout of the last step whose key
            // does not exceed the count. With steps 2 to 1 and 4 to 2 and a three-card field, the
            // payout is 1.
            for (int i = 0; i < card.Beanometer.Count; i++)
            {
                if (card.Beanometer[i].Key > fieldCount)
                    break;
                finalBeanscore = card.Beanometer[i].Value;
            }

            int penalty = -8 - 8 * finalBeanscore;
            penalty *= 3 - difficultyLevel;
            if (finalBeanscore == 4 || (finalBeanscore == 3 && beanType == BeanType.GardenBean))
                penalty = 0;
            int bohnusScore = bohnusDistanceFactor(player, fieldIndex, -1);
            if (bohnusScore == 1)
            {
                penalty -= 12;
            }
            else if (bohnusScore == 2)
            {
                penalty -= 6;
            }
            else if (bohnusScore == 3)
            {
                penalty -= 3;
            }
            return penalty;
        }

        /// <summary>
        /// Scores planting a card type on a field. An empty field scores 4, the same type as the
        /// top 6, the next type up 3, and any other type the field's harvest penalty. The score is
        /// then adjusted for bohnus progress.
        /// </summary>
        private int cardPlantingValue(Player thinkingPlayer, Game game, int fieldIndex, int cardToPlant)
        {
            if (thinkingPlayer.Fields[fieldIndex].Count() == 0)
                return 4; //plant if field empty.
            int planted = 0;
            int distance = cardToPlant - (int)thinkingPlayer.Fields[fieldIndex].Last();
            if (distance == 0)
                planted = 6;
            else if (distance == 1)
            {
                planted = 3;
            }
            else
            {
                planted = harvestPenalty(thinkingPlayer, game, fieldIndex);
            }
            int bohnusValueBeforePlanting = bohnusDistanceFactor(thinkingPlayer, fieldIndex, -1);
            int bohnusValueAfterPlanting = bohnusDistanceFactor(thinkingPlayer, fieldIndex, cardToPlant);
            // A higher distance after planting means the plant sets back a bohnus: -10 if it was 1
            // card away, -7 if 2.
            if (bohnusValueAfterPlanting > bohnusValueBeforePlanting)//This planting action screws up a Bohnus that is 1 or 2 away!
            {
                if (bohnusValueBeforePlanting == 1)
                {
                    planted -= 10;
                }
                else if (bohnusValueBeforePlanting == 2)
                {
                    planted -= 7;
                }
            }
            // Same or next type adds 15 - 5 * min(3, distance after). A same-type plant that
            // finishes a bohnus scores 6 + 15 = 21, and one leaving it 1 away scores 16.
            if (distance == 0 || distance == 1)
            {//completing/adding one is better when you're close to bohnus:
                planted += 15 - 5 * Math.Min(3, bohnusValueAfterPlanting);
            }
            return planted;
        }

        /// <summary>
        /// Minimum over the three fields of the bohnus distance after planting the card. Each
        /// distance is capped at 4, so the result is at most 4.
        /// </summary>
        private int lowestBohnusDistance(Player player, int cardToPlant)
        {
            int lowestBohnusValue = 999;
            for (int i = 0; i < 3; i++)
            {

                int bohnusValue = bohnusDistanceFactor(player, i, cardToPlant);
                if (bohnusValue < lowestBohnusValue)
                    lowestBohnusValue = bohnusValue;
            }
            return lowestBohnusValue;
        }

        /// <summary>
        /// Smallest number of cards, over the player's bohnus cards, needed to finish one on this
        /// field, capped at 4. With cardToPlant at 0 or above, the distance is the one after that
        /// card is added. With no bohnus cards the result is 4.
        /// </summary>
        private int bohnusDistanceFactor(Player thinkingPlayer, int fieldId, int cardToPlant)
        {
            int distanceFactor = 999;

            int lastCard = -1;
            if (thinkingPlayer.Fields[fieldId].Count > 0)
                lastCard = (int)thinkingPlayer.Fields[fieldId].Last();
            foreach (BohnusCard card in thinkingPlayer.BohnusCardsHand)
            {
                bool completeTopCardImplied = false;

                int numCardsNeeded;
                // An empty field needs a card's whole sequence. Impossible results become 99,
                // which the final cap turns into 4.
                if (thinkingPlayer.Fields[fieldId].Count == 0)
                    numCardsNeeded = card.SequenceTotalLength;
                else
                numCardsNeeded = BaseAILogic.cardsNeededToCompleteBohnus(
                    card.BitSequence, 
                    thinkingPlayer.FieldBitSequences[fieldId],
                    card.SequenceTotalLength,
                    thinkingPlayer.Fields[fieldId].Count,
                    thinkingPlayer.Fields[fieldId].Last(),
                    out completeTopCardImplied
                    );

                if (numCardsNeeded < 0)
                    numCardsNeeded = 99;

                // With the implied flag set, only the next type up advances the card and the same
                // type makes it impossible. Without the flag it is the other way round. Any other
                // type, and any card on an empty field, gives 99.
                if (cardToPlant >= 0)
                {
                    if (cardToPlant == lastCard)
                    {
                        if (completeTopCardImplied)
                            numCardsNeeded = 99;
                        else
                            numCardsNeeded--;
                    }
                    else if (cardToPlant == lastCard+1)
                    {
                        if (completeTopCardImplied)
                            numCardsNeeded--;
                        else
                            numCardsNeeded = 99;
                    }
                    else
                        numCardsNeeded = 99;
                }
                if (numCardsNeeded < distanceFactor)
                    distanceFactor = numCardsNeeded;
            }
            return Math.Min(4, distanceFactor);
        }

        /// <summary>
        /// Best distance for a single bohnus card over all three fields, with impossible fields
        /// counted as 99 and the result capped at 4.
        /// </summary>
        private int bohnusDistanceFactor(Player thinkingPlayer, BohnusCard b)
        {
            int distanceFactor = 999;
            for (int i = 0; i < 3; i++)
            {
                bool completeImplied = false;
                int cardFactor;
                if(thinkingPlayer.Fields[i].Count==0)
                    cardFactor = b.SequenceTotalLength;
                else
                    cardFactor = BaseAILogic.cardsNeededToCompleteBohnus(b.BitSequence, thinkingPlayer.FieldBitSequences[i], b.SequenceTotalLength,
                        thinkingPlayer.Fields[i].Count, thinkingPlayer.Fields[i].Last(), out completeImplied);
                if (cardFactor < 0)
                    cardFactor = 99;
                if (cardFactor < distanceFactor)
                    distanceFactor = cardFactor;
            }
            return Math.Min(4, distanceFactor); //distance factor
        }

        /// <summary>
        /// Scores a bohnus card as 2 * cards needed, plus 1 when completion is implied, taking the
        /// lowest over fields. Impossible fields score 99, and a lower score means more progress.
        /// </summary>
        private int discardBohnusScore(Player thinkingPlayer, BohnusCard b)
        {
            int bestScore = 999;
            for (int i = 0; i < 3; i++)
            {
                bool completeImplied = false;
                int cardFactor;
                if (thinkingPlayer.Fields[i].Count == 0)
                    cardFactor = b.SequenceTotalLength;
                else
                    cardFactor = BaseAILogic.cardsNeededToCompleteBohnus(b.BitSequence, thinkingPlayer.FieldBitSequences[i], b.SequenceTotalLength,
                        thinkingPlayer.Fields[i].Count, thinkingPlayer.Fields[i].Last(), out completeImplied);
                int score = cardFactor * 2 + (completeImplied ? 1 : 0);
                if (cardFactor < 0)
                    score = 99;
                if (score < bestScore)
                    bestScore = score;
            }
            return bestScore;
        }

        #endregion

        /// <summary>
        /// Training-only logging of a yes/no decision into the same ring-buffered logs as move
        /// decisions.
        /// </summary>
        public void logInputsAndBoolean(int masterIndex, bool decision, double probability, float scoreDifference)
        {
            if (!train)
            {
                return;
            }

            // Features are copied back from the net's inputs, so the row is exactly what the last
            // UpdateInputs fed the net.
            float[] inputs = new float[NUM_INPUTS - 1];
            float[] outputs;
            if (useEV)
            {
                outputs = new float[1];
            }
            else
            {
                outputs = new float[NUM_MASTER_MOVES];
            }

            //0 is offset!  For some reason.
            for (int i = 0; i < NUM_INPUTS-1; i++)
            {
                inputs[i] = net.inputs[i+1].output;
            }

            if (useEV)
            {
                // EV mode stores the taken index as a float: the yes index, or its no counterpart.
                // Training rounds it back with + .5.
                if (decision)
                {
                    outputs[0] = masterIndex;
                }
                else if (masterIndex >= AcceptGift && masterIndex < AcceptGift + 8)
                {
                    outputs[0] = (RefuseGift + masterIndex - AcceptGift);
                }
                else if (masterIndex == GiveGiftFromHand)
                {
                    outputs[0] = DontGiveGiftFromHand;
                }
                else if (masterIndex == GiveGiftBackOfHand)
                {
                    outputs[0] = DontGiveGiftBackOfHand;
                }
                else
                {
                    throw new Exception("Unrecognized master index");
                }
            }
            else
            {
                // Policy target on the question's index: 1 - p for yes and -p for no. Scaled later
                // by the final score, this pushes p toward the answer taken.
                if (decision)
                {
                    outputs[masterIndex] = (float)(1 - probability);
                }
                else
                {
                    outputs[masterIndex] = -(float)(probability);
                }
            }
            // Until HISTORY_INDEX_SIZE entries exist, rows are appended. After that, the row at
            // currentHistoryIndex is overwritten, so the oldest rows are replaced first.
            if (useExperienceHistory)
            {
                if (inputLog.Count < HISTORY_INDEX_SIZE)
                {
                    inputLog.Add(inputs);
                }
                else
                {
                    inputLog[currentHistoryIndex] = inputs;
                }

                if (outputLog.Count < HISTORY_INDEX_SIZE)
                {
                    outputLog.Add(outputs);
                }
                else
                {
                    outputLog[currentHistoryIndex] = outputs;
                }
                if (currentScoreDeltaLog.Count < HISTORY_INDEX_SIZE)
                {
                    currentScoreDeltaLog.Add(scoreDifference);
                }
                else
                {
                    currentScoreDeltaLog[currentHistoryIndex] = scoreDifference;
                }
            }
            else
            {
                inputLog.Add(inputs);
                outputLog.Add(outputs);
                currentScoreDeltaLog.Add(scoreDifference);
            }
            // The index advances in both modes and wraps at the cap.
            currentHistoryIndex++;
            if (currentHistoryIndex == HISTORY_INDEX_SIZE)
            {
                currentHistoryIndex = 0;
            }
        }

        /// <summary>
        /// Training-only logging of a move decision. The policy target is 1 - p for the chosen move
        /// and -p for every other legal move, where p is its softmax share, and unlisted moves stay
        /// 0.
        /// </summary>
        public void logInputsAndDecision(int masterDecision, List<int> choices, double[] moveWeights, double totalWeight, float scoreDifference)
        {
            if (!train)
            {
                return;
            }

            float[] inputs = new float[NUM_INPUTS-1];
            float[] outputs;
            if (useEV)
            {
                outputs = new float[1];
            }
            else
            {
                outputs = new float[NUM_MASTER_MOVES];
            }

            for (int i = 0; i < NUM_INPUTS-1; i++)
            {
                inputs[i] = net.inputs[i+1].output;
            }

            if (useEV)
            {
                // EV mode records only the chosen index. The score value is attached at training
                // time.
                outputs[0] = masterDecision;
            }
            else
            {
                foreach (int i in choices)
                {
                    if (i == masterDecision)
                    {
                        outputs[i] = (float)(1 - moveWeights[i] / totalWeight);
                    }
                    else
                    {
                        outputs[i] = -(float)(moveWeights[i] / totalWeight);
                    }
                }
            }
            if (useExperienceHistory)
            {
                if (inputLog.Count < HISTORY_INDEX_SIZE)
                {
                    inputLog.Add(inputs);
                }
                else
                {
                    inputLog[currentHistoryIndex] = inputs;
                }
                if (outputLog.Count < HISTORY_INDEX_SIZE)
                {
                    outputLog.Add(outputs);
                }
                else
                {
                    outputLog[currentHistoryIndex] = outputs;
                }
                if (currentScoreDeltaLog.Count < HISTORY_INDEX_SIZE)
                {
                    currentScoreDeltaLog.Add(scoreDifference);
                }
                else
                {
                    currentScoreDeltaLog[currentHistoryIndex] = scoreDifference;
                }
            }
            else
            {
                inputLog.Add(inputs);
                outputLog.Add(outputs);
                currentScoreDeltaLog.Add(scoreDifference);
            }
            currentHistoryIndex++;
            if (currentHistoryIndex==HISTORY_INDEX_SIZE)
            {
                currentHistoryIndex = 0;
            }
        }

        /// <summary>
        /// Trains on the logs once a game ends, given this player's final score, then writes the
        /// weights back to the source-tree file named after the net's layer sizes.
        /// </summary>
        public void trainNetFromLog(float myScore, Game game)
        {
            if (!train)
            {
                return;
            }

            //Net name NUM_INPUTS-(hidden1 size)-(hidden2 size)... and so on.
            string sSizes = "";
            // The name is rebuilt from the net's own layer sizes, so it matches the name the
            // constructor built from the same sizes.
            sSizes = String.Concat(sSizes, net.inputs.Count(), "_");
            foreach (NNCell[] hidden in net.hidden)
            {
                sSizes += hidden.Count() + "_";
            }
            sSizes = String.Concat(sSizes, net.outputs.Count(), "_");
            string weightsLocation = @"..\..\..\..\..\Logic\Games\garvoVo.Logic.BDD\AI\NeuralNetwork\weights" + sSizes + ".csv";
            if (!initializeNet)
            {
                net.loadWeights(weightsLocation, false);
            }
            if (!useEV)
            {
                // Policy targets are scaled by score / 8, so a score of 4 turns a target of 0.75
                // into 0.375 and a negative score flips the direction.
                myScore /= SCORE_NORMALIZATION;
            }

            if (useExperienceHistory)
            {
                if (!useEV)
                {
                    // This game's rows run from startGameHistoryIndex to currentHistoryIndex. When
                    // the index has wrapped past the cap, they are the tail from
                    // startGameHistoryIndex and the head up to currentHistoryIndex.
                    if (currentHistoryIndex < startGameHistoryIndex)
                    {
                        for (int a = 0; a < currentHistoryIndex; a++)
                        {
                            for (int b = 0; b < outputLog[a].Count(); b++)
                            {
                                outputLog[a][b] *= myScore;
                            }
                        }

                        for (int a = startGameHistoryIndex; a < HISTORY_INDEX_SIZE; a++)
                        {
                            for (int b = 0; b < outputLog[a].Count(); b++)
                            {
                                outputLog[a][b] *= myScore;
                            }
                        }
                    }
                    else
                    {
                        for (int a = startGameHistoryIndex; a < currentHistoryIndex; a++)
                        {
                            for (int b = 0; b < outputLog[a].Count(); b++)
                            {
                                outputLog[a][b] *= myScore;
                            }
                        }
                    }
                }

                // The number of random samples grows with log size: 300 at the cap and 150 at
                // 50000 rows. Integer division gives 0 below 334 rows.
                int epochs = 300 * inputLog.Count / HISTORY_INDEX_SIZE;
                for (int i = 0; i < epochs; i++)
                {
                    int index = game.Random.Next(inputLog.Count);
                    if (useEV)
                    {
                        // The EV target for the recorded move is the final score minus the score
                        // difference logged at decision time.
                        float errorEV = net.trainSingleOutput(inputLog[index], (int)(outputLog[index][0] + .5), myScore - currentScoreDeltaLog[index]);
                        // Weighting new errors by 0.0001 makes the average follow roughly the last
                        // ten thousand samples.
                        averageEvSquaredError = .9999 * averageEvSquaredError + .0001 * errorEV * errorEV;
                    }
                    else
                    {
                        net.policyTrain(inputLog[index], outputLog[index]);
                    }

                }
                predictionAccuracy = 0;
            }
            else
            {
                // Without history, only this game's entries are trained once in order, then
                // cleared.
                for (int gameStep = 0; gameStep < inputLog.Count(); gameStep++)
                {
                    if (useEV)
                    {

                        float errorEV = net.trainSingleOutput(inputLog[gameStep], (int)(outputLog[gameStep][0] + .5), myScore - currentScoreDeltaLog[gameStep]);
                        averageEvSquaredError = .99999 * averageEvSquaredError + .00001 * errorEV * errorEV;
                    }
                    else
                    {
                        for (int i = 0; i < outputLog[gameStep].Count(); i++)
                        {
                            outputLog[gameStep][i] *= myScore;
                        }
                        net.policyTrain(inputLog[gameStep], outputLog[gameStep]);
                    }
                }

                inputLog.Clear();
                outputLog.Clear();
                currentScoreDeltaLog.Clear();
                predictionAccuracy = 0;
            }

            net.saveWeights(weightsLocation);
        }
    }
}

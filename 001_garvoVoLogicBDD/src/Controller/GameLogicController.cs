/*
 * Sets up and drives a two-player bean-planting game held in a Game object. CreateNewGame builds
 * the state: players, shuffled decks, dealt hands and a seeded random source. After that, the
 * Request* methods check whose turn it is and what the game expects, then hand the work to
 * ActionController. EndPhase and EndGameBecauseOfDueTime end the game: they mark it ended, work
 * out ranks and report through the message manager. CreateServerEndTurnTypeSwitch maps incoming
 * request signals onto the Request* methods, so server-side replay runs through the same checks as
 * direct calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using garvoVo.Logic.BDD.Model.Actions;
using BaseController = garvoVo.BaseLogic.BaseController;
using BaseModel = garvoVo.BaseLogic.BaseModel;
using MatchMaking = garvoVo.BaseLogic.MatchMaking;
using Social = garvoVo.BaseLogic.Social;
using Tools = garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.BDD.Controller
{
    /// <summary>
    /// Implements the base controller interface for this game type. The game rules sit in static
    /// methods that take the Game explicitly, and the instance members are thin adapters onto them.
    /// </summary>
    public class GameLogicController :
        BaseController.IGameLogicController<Model.Game, Player, Statistics>
    {
        public Game CreateNewGame(Social.CustomGameDescription gd)
        {
            // The game has room for only two players, so any other count is rejected before any
            // state is built.
            if (gd.SortedPlayerNamePairs.Count != 2)
            {
                throw new Exception("you need exactly 2 players for BDD");
            }

            // Delegates to the static overload, which seeds the random source from the time of
            // day.
            var g = CreateNewGame(gd.GameType, gd.GameId, gd.TurnTimeInMinutes, gd.SortedPlayerNamePairs);

            foreach (var playerIdNamePic in gd.SortedPlayerNamePairs)
            {
                g.Players[playerIdNamePic.Id].ImageUrl = playerIdNamePic.ImageUrl;
            }

            return g;
        }

        public BaseModel.IAdditionalGameData GetAdditionalGameData(Game game)
        {
            return new BaseModel.EmptyAdditionalGameData();
        }

        public Dictionary<Guid, int> GetCurrentGamePosition(Game game)
        {
            return null;
        }

        public void SetCasualAIPlayers<TMessageManager>(Game game, List<Guid> Ais, TMessageManager mm)
            where TMessageManager : BaseController.IMessageManagerBase
        {
        }

        public void StartGame(Game game, BaseController.IMessageManagerBase messageManager)
        {
            // A null manager is replaced by BDDDummyMessageManager so the start action always has
            // something to report to. Any other manager must also implement IBDDMessageManager, or
            // the cast below throws InvalidCastException.
            if (messageManager == null)
            {
                messageManager = new BDDDummyMessageManager();
            }
            // Runs the start action on behalf of CurrentPlayer, which CreateNewGame sets to player
            // one.
            var action = new StartGameAction();
            ActionController.CheckAndExecuteAction(action, game, game.Players[game.CurrentPlayer],
                (IBDDMessageManager)messageManager);
        }

        public static Game CreateNewGame(BaseModel.GameType gameType, Guid gameId, int turnTimeInMinutes,
            List<MatchMaking.PlayerIdNamePic> sortedPlayerNamePairs)
        {
            // The seed is the number of milliseconds since local midnight, so it falls between 0
            // and 86,399,999 and fits in an int. For example, 00:00:01.500 gives (15,000,000
            // ticks) / 10,000 = 1500.
            var randSeed = (int)((DateTime.Now.Ticks - DateTime.Today.Ticks) / TimeSpan.TicksPerMillisecond);
            return CreateNewGame(gameType, gameId, turnTimeInMinutes, sortedPlayerNamePairs, randSeed);
        }

        /// <summary>
        /// Passing the same randSeed and the same player list gives the same deck order, because
        /// both decks are shuffled only through returnGame.Random.
        /// </summary>
        public static Game CreateNewGame(BaseModel.GameType gameType, Guid gameId, int turnTimeInMinutes,
            List<MatchMaking.PlayerIdNamePic> sortedPlayerNamePairs, int randSeed)
        {
            // Every collection starts empty and CurrentPlayer starts as Guid.Empty. The real
            // current player is set only after dealing is done, at the end of this method.
            var returnGame = new Game
            {
                CurrentPlayer = Guid.Empty,
                Id = gameId,
                MetaGameInfos =
                    new BaseModel.MetaGameInfos
                    {
                        GameType = gameType,
                        TimeForTurn = TimeSpan.FromMinutes(turnTimeInMinutes),
                        GameStartDate = DateTime.UtcNow
                    },
                BeanCardDiscard = new List<BeanType>(),
                BohnusCardDiscard = new List<BohnusCard>(),
                BohnusToDisplay = new List<BonhusToDisplayData>(),
                CurrentGiftCard = BeanType.None,
                GiftsToPlace = new Dictionary<Guid, List<BeanType>>(),
                TurnSteps = new List<BaseModel.TurnStep>(),
                Players = new Dictionary<Guid, Player>(),
                PlayerGuidsSorted = new List<Guid>(),
                RoundDescription = new ActiveRoundDescription(),
                Random = new Tools.CoreClrRandom(randSeed),
                RandomSeed = randSeed
            };

            // The first turn deadline counts from creation time, not from when StartGame is
            // called.
            returnGame.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + returnGame.MetaGameInfos.TimeForTurn;

            // Adds one empty TurnStep so that TurnSteps is never empty once the game exists.
            returnGame.TurnSteps.Add(new BaseModel.TurnStep());

            // PlayerGuidsSorted keeps the order of sortedPlayerNamePairs, and that order decides
            // who is player one and who is player two.
            foreach (var playerIdNamePic in sortedPlayerNamePairs)
            {
                returnGame.Players[playerIdNamePic.Id] = PlayerController.CreatePlayer(playerIdNamePic.Name,
                    playerIdNamePic.Id);
                returnGame.Players[playerIdNamePic.Id].ImageUrl = playerIdNamePic.ImageUrl;
                returnGame.PlayerGuidsSorted.Add(playerIdNamePic.Id);
            }
            // The list needs at least two entries here, or the index throws
            // ArgumentOutOfRangeException. Only the first two entries become PlayerOneID and
            // PlayerTwoID.
            returnGame.PlayerOneID = returnGame.PlayerGuidsSorted[0];
            returnGame.PlayerTwoID = returnGame.PlayerGuidsSorted[1];

            // Each of the two players gets an empty gift list, so later code can look up
            // GiftsToPlace by player id without a missing-key check.
            returnGame.GiftsToPlace[returnGame.PlayerOneID] = new List<BeanType>();
            returnGame.GiftsToPlace[returnGame.PlayerTwoID] = new List<BeanType>();

            //create Card
            returnGame.BeanCardTemplates = CardController.CreateBeanCardTemplates();

            // Both decks are shuffled with the shared Random. The bonus deck is built first, so
            // swapping these two calls would change the deal for a given seed.
            returnGame.BohnusCardDeck = CardController.CreateBonusCardDeck(returnGame.Random);
            returnGame.BeanCardDeck = CardController.CreateBeanCardDeck(returnGame.BeanCardTemplates, returnGame.Random);

            // Calls DrawFromDeck six times and drops the results, before any hand is dealt.
            for (var i = 0; i < 6; i++)
            {
                CardController.DrawFromDeck(returnGame.BeanCardDeck);
            }

            // Player one is dealt five bean cards and then three bonus cards, both from the tops
            // of the decks.
            returnGame.Players[returnGame.PlayerOneID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));
            returnGame.Players[returnGame.PlayerOneID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));
            returnGame.Players[returnGame.PlayerOneID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));
            returnGame.Players[returnGame.PlayerOneID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));
            returnGame.Players[returnGame.PlayerOneID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));

            returnGame.Players[returnGame.PlayerOneID].BohnusCardsHand.Add(CardController.DrawFromDeck(returnGame.BohnusCardDeck));
            returnGame.Players[returnGame.PlayerOneID].BohnusCardsHand.Add(CardController.DrawFromDeck(returnGame.BohnusCardDeck));
            returnGame.Players[returnGame.PlayerOneID].BohnusCardsHand.Add(CardController.DrawFromDeck(returnGame.BohnusCardDeck));

            // Player two is dealt after player one, so player two's cards come from deeper in each
            // deck.
            returnGame.Players[returnGame.PlayerTwoID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));
            returnGame.Players[returnGame.PlayerTwoID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));
            returnGame.Players[returnGame.PlayerTwoID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));
            returnGame.Players[returnGame.PlayerTwoID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));
            returnGame.Players[returnGame.PlayerTwoID].Hand.Add(CardController.DrawFromDeck(returnGame.BeanCardDeck));

            returnGame.Players[returnGame.PlayerTwoID].BohnusCardsHand.Add(CardController.DrawFromDeck(returnGame.BohnusCardDeck));
            returnGame.Players[returnGame.PlayerTwoID].BohnusCardsHand.Add(CardController.DrawFromDeck(returnGame.BohnusCardDeck));
            returnGame.Players[returnGame.PlayerTwoID].BohnusCardsHand.Add(CardController.DrawFromDeck(returnGame.BohnusCardDeck));

            returnGame.Gifts = new List<BeanType>();
            returnGame.GiftCards = CardController.CreateGiftCards();

            // Player one both holds the current turn and owns the round.
            returnGame.CurrentPlayer = returnGame.PlayerOneID;
            returnGame.TurnPlayer = returnGame.PlayerOneID;
            return returnGame;
        }

        /// <summary>
        /// Marks the surrendering player as dropped out and then ends the game at once. Ranking
        /// still runs through EndPhase's scoring.
        /// </summary>
        public static void Surrender(Game data, Guid surrenderid, IBDDMessageManager messageManager)
        {
            data.Players[surrenderid].DroppedOut = true;
            EndPhase(data, messageManager);
        }

        public static void EndPhase(Game game, IBDDMessageManager messageManager)
        {
            game.GamePhase = GamePhase.EndPhase;
            game.MetaGameInfos.GameEnded = true;

            // Collects each player's score, keyed by player id.
            var sorted = new Dictionary<Guid, float>();

            foreach (var player in game.Players.Values)
            {
                var score = player.ScorePlayer();
                sorted[player.Id] = score;
            }

            var list = sorted.ToList();

            // Sorts by score from highest to lowest. List.Sort does not guarantee any order among
            // tied scores.
            list.Sort((pair1, pair2) =>
                {
                    return pair2.Value.CompareTo(pair1.Value);
                });

            var scorereports = new List<Guid>();

            foreach (var pair in list)
            {
                scorereports.Add(pair.Key);
            }

            // The victory display gets player ids ordered from highest score to lowest.
            messageManager.DisplayVictory(scorereports);

            // Reverses the list to lowest score first, which is the order CalculateEloPosition
            // needs.
            var rank = list.AsEnumerable().Reverse().ToList();

            game.MetaGameInfos.PlayerIdRankDictionary = CalculateEloPosition(rank);
        }

        /// <summary>
        /// Takes pairs sorted by ascending score. The rank starts at 0 and rises by one only when
        /// the score is higher than the one before, so tied players share a rank. For example,
        /// scores 3, 5, 5, 8 give ranks 0, 1, 1, 2, and the best player ends up with the largest
        /// number. An empty list makes First throw.
        /// </summary>
        static Dictionary<Guid, int> CalculateEloPosition(List<KeyValuePair<Guid, float>> points)
        {
            var rank = new Dictionary<Guid, int>();
            var thisrank = 0;
            var oldscore = points.First().Value;
            foreach (var pair in points)
            {
                if (pair.Value > oldscore)
                {
                    ++thisrank;
                }
                oldscore = pair.Value;
                rank[pair.Key] = thisrank;
            }
            return rank;
        }

        public static void RequestEndTurn(Game game, Guid playerId, IBDDMessageManager messageManager)
        {
            // Ending the turn is allowed either when the game is waiting for it or when at least
            // one card has been planted this turn.
            if (!game.WaitingForEndTurn && game.CardsPlanted == 0)
            {
                throw new Exception("Not a valid end turn state");
            }

            if (game.CurrentPlayer != playerId)
            {
                throw new Exception("Wrong player");
            }

            // If the queue is empty, a ContinueAction is added so the follow-up step has something
            // to run.
            if (game.RoundDescription.EnqueuedActions.Count == 0)
            {
                game.RoundDescription.EnqueuedActions.Add(new ContinueAction());
            }

            //resetup bonus display
            foreach (var someBonus in game.BohnusToDisplay)
            {
                messageManager.DisplayBohnusCardCompleted(someBonus.PlayerId, someBonus.Index, someBonus.BohnusCard,
                    someBonus.FieldPlayerId, someBonus.FieldIndex, someBonus.CardOnFieldIndex);
            }
            game.BohnusToDisplay.Clear();

            // Hands control to ActionController with an OptionalAction, which carries the turn on
            // from the enqueued actions.
            ActionController.DoFollowupAction(new OptionalAction(), game, game.Players[playerId], messageManager);
        }

        public static void RequestPlantCard(Game game, Guid playerId, IBDDMessageManager messageManager,
            int plantingLocation)
        {
            // Planting from the hand is accepted only in HandPlantingPhase and only from the
            // current player. Everything else is checked by the action itself.
            if (game.GamePhase != GamePhase.HandPlantingPhase)
            {
                throw new Exception("Game is not in HandPlantingPhase but in " + game.GamePhase);
            }

            if (game.CurrentPlayer != playerId)
            {
                throw new Exception("Wrong player");
            }

            var player = game.Players[playerId];
            var action = new PlantBeanFromHandAction() { PlantingLocation = plantingLocation };
            ActionController.CheckAndExecuteAction(action, game, player, messageManager);
        }

        /// <summary>
        /// The Complete methods below all follow one pattern. They check the player, that an action
        /// is waiting, and that the expected reply type matches. Then they store the reply on
        /// RoundDescription before calling CompleteAction.
        /// </summary>
        public static void RequestCompleteInteger(Game game, Guid playerId, IBDDMessageManager messageManager,
            int integer)
        {
            if (game.CurrentPlayer != playerId)
            {
                throw new Exception("Wrong player");
            }

            if (game.RoundDescription.ActionToComplete == null)
            {
                throw new Exception("No action to complete");
            }
            if (game.RoundDescription.ReplyType != ReplyType.Integer)
            {
                throw new Exception("Not expecting Integer reply but " + game.RoundDescription.ReplyType);
            }
            game.RoundDescription.IntegerReply = integer;
            ActionController.CompleteAction(game, game.Players[playerId], messageManager);
        }

        public static void RequestCompleteInteger2(Game game, Guid playerId, IBDDMessageManager messageManager,
			int integer, int integer2)
		{
			if (game.CurrentPlayer != playerId)
			{
                throw new Exception("Wrong player");
			}

			if (game.RoundDescription.ActionToComplete == null)
			{
				throw new Exception("No action to complete");
			}
			if (game.RoundDescription.ReplyType != ReplyType.Integer2)
			{
				throw new Exception("Not expecting Integer2 reply but " + game.RoundDescription.ReplyType);
			}
			// This reply type fills both IntegerReply and Integer2Reply.
			game.RoundDescription.IntegerReply = integer;
			game.RoundDescription.Integer2Reply = integer2;
			ActionController.CompleteAction(game, game.Players[playerId], messageManager);
		}

        public static void RequestCompleteBoolean(Game game, Guid playerId, IBDDMessageManager messageManager,
            bool boolean)
        {
            if (game.CurrentPlayer != playerId)
            {
                throw new Exception("Wrong player");
            }

            if (game.RoundDescription.ActionToComplete == null)
            {
                throw new Exception("No action to complete");
            }

            if (game.RoundDescription.ReplyType != ReplyType.Bool)
            {
                throw new Exception("Not expecting Bool reply but " + game.RoundDescription.ReplyType);
            }

            game.RoundDescription.BoolReply = boolean;
            ActionController.CompleteAction(game, game.Players[playerId], messageManager);
        }

        public static void RequestCompleteIntegerBoolean(Game game, Guid playerId, IBDDMessageManager messageManager,
            int integer, bool boolean)
        {
            if (game.CurrentPlayer != playerId)
            {
                throw new Exception("Wrong player");
            }

            if (game.RoundDescription.ActionToComplete == null)
            {
                throw new Exception("No action to complete");
            }
            if (game.RoundDescription.ReplyType != ReplyType.IntegerBool)
            {
                throw new Exception("Not expecting IntegerBool reply but " + game.RoundDescription.ReplyType);
            }

            // Both fields are set before CompleteAction runs, so the action sees the boolean and
            // the integer together.
            game.RoundDescription.BoolReply = boolean;
            game.RoundDescription.IntegerReply = integer;
            ActionController.CompleteAction(game, game.Players[playerId], messageManager);
        }


        public void RunServerAI<TMessageManager>(Game game, TMessageManager mm, AI.IBaseAi ai)
            where TMessageManager : BaseController.IMessageManagerBase, new()
        {
            throw new NotImplementedException();
        }

        public static void RequestEvaluateField(Game game, Guid playerId, IBDDMessageManager messageManager,
            int fieldIndex)
        {
            if (game.CurrentPlayer != playerId)
            {
                throw new Exception("Wrong player");
            }

            // A field can be evaluated during either planting phase, hand or gift.
            if (game.GamePhase != GamePhase.HandPlantingPhase && game.GamePhase != GamePhase.GiftPlantingPhase)
            {
                throw new Exception("Not in right phase. Should be either HandPlanting or GiftPlanting");
            }

            // Every other check, such as whether the index is valid, is left to the action's own
            // preconditions.
            var action = new EvaluateFieldAction() { FieldIndex = fieldIndex };
            ActionController.CheckAndExecuteAction(action, game, game.Players[playerId], messageManager);
        }

        public AI.IBaseAi CreateServerAI(Game game)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets the winner directly instead of scoring. The loser is the first player whose id
        /// differs from the winner; First throws if there is no such player.
        /// </summary>
        public static void EndGameBecauseOfDueTime(Game game, Guid winner, IBDDMessageManager messageManager)
        {
            game.MetaGameInfos.GameEnded = true;
            game.MetaGameInfos.WinnerId = winner;
            game.MetaGameInfos.GameEndDate = DateTime.UtcNow;

            var winnerid = game.MetaGameInfos.WinnerId;
            var loserid = game.Players.Values.Select(player => player.Id).First(id => id != winnerid);

            // Reuses a rank dictionary if EndPhase already made one, and overwrites only these two
            // entries. Winner 1 and loser 0 follow the same rule as CalculateEloPosition, where a
            // higher number means a better place.
            if (game.MetaGameInfos.PlayerIdRankDictionary == null)
            {
                game.MetaGameInfos.PlayerIdRankDictionary = new Dictionary<Guid, int>();
            }
            game.MetaGameInfos.PlayerIdRankDictionary[winnerid] = 1;
            game.MetaGameInfos.PlayerIdRankDictionary[loserid] = 0;

            messageManager.DisplayEndGame(winner);
        }

        public static void AiTakeOver(Game game, Guid userId, IBDDMessageManager mm)
        {
            // Only sets the flag. Nothing in this method makes a move for the player.
            game.Players[userId].IsAI = true;
        }

        public Tools.TypeSwitch CreateServerEndTurnTypeSwitch<TMessageManager>(Game game,
            Guid garvoVoAccountId, TMessageManager msgman)
            where TMessageManager : BaseController.IMessageManagerBase
        {
            // The cast throws InvalidCastException if the manager does not implement
            // IBDDMessageManager.
            var mm = (IBDDMessageManager)msgman;
            // Each case first applies the request to the game and only then forwards it to the
            // message manager. If the game call throws, nothing is forwarded.
            var ts = new Tools.TypeSwitch()
                .Case<RequestPlaceHandPlantSignal>(step =>
                {
                    RequestPlantCard(game, garvoVoAccountId, mm, step.Index);
                    mm.RequestPlaceHandPlant(garvoVoAccountId, step.Index);
                })
                .Case<RequestCompleteInteger2Signal>(step =>
                {
					RequestCompleteInteger2(game, garvoVoAccountId, mm, step.Integer, step.Integer2);
					mm.RequestCompleteInteger2(garvoVoAccountId, step.Integer, step.Integer2);
                })
                .Case<RequestCompleteIntegerBooleanSignal>(step =>
                {
                    RequestCompleteIntegerBoolean(game, garvoVoAccountId, mm, step.Integer, step.Boolean);
                    mm.RequestCompleteIntegerBoolean(garvoVoAccountId, step.Integer, step.Boolean);
                })
                .Case<RequestCompleteIntegerSignal>(step =>
                {
                    RequestCompleteInteger(game, garvoVoAccountId, mm, step.Integer);
                    mm.RequestCompleteInteger(garvoVoAccountId, step.Integer);
                })
                .Case<RequestEvaluateFieldSignal>(step =>
                {
                    RequestEvaluateField(game, garvoVoAccountId, mm, step.FieldIndex);
                    mm.RequestEvaluateField(garvoVoAccountId, step.FieldIndex);
                })
                .Case<RequestCompleteBooleanSignal>(step =>
                                        {
                                            RequestCompleteBoolean(game, garvoVoAccountId, mm, step.Boolean);
                                            mm.RequestCompleteBoolean(garvoVoAccountId, step.Boolean);
                                        })
                ;
            return ts;
        }

        public void ServerEndTurn<TMessageManager>(Game game, Guid playerId, TMessageManager messageManager)
            where TMessageManager : BaseController.IMessageManagerBase
        {
			// Goes through the same checks as a client-requested end turn.
			RequestEndTurn(game, playerId, (IBDDMessageManager)messageManager);
        }
    }
}

// Stand-in for the maker's game server (garvoVoServer namespace): a plain stand-in that answers the client
// hub's calls in memory and never calls out. Matchmaking pairs the account with a second account of the
// server's own, which nobody plays (it makes no moves), and starts a game for both with the rules library.
// The server applies each turn sent to its copy of the game and records every move in the game's
// NetworkGameInfos.GameMessages; it keeps the replay of each game that ended until it is removed. The turn
// time is its setting TurnTimeSeconds (from the environment's GAMESERVER_TURN_SECONDS; a day without it).
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Messages.Messages;
using garvoVo.Logic.BDD.Model;

namespace garvoVoServer
{
    public class GameServer
    {
        public static readonly GameServer Instance = new GameServer();

        public int TurnTimeSeconds = TurnTimeSetting();

        public readonly Dictionary<Guid, Game> Games = new Dictionary<Guid, Game>();
        public readonly HashSet<Guid> Archived = new HashSet<Guid>();
        public readonly HashSet<Guid> EndedByDueTime = new HashSet<Guid>();
        public readonly Dictionary<Guid, GameReplayData> Replays = new Dictionary<Guid, GameReplayData>();

        private readonly Random random = new Random();

        private static int TurnTimeSetting()
        {
            string seconds = Environment.GetEnvironmentVariable("GAMESERVER_TURN_SECONDS");
            return string.IsNullOrEmpty(seconds) ? 24 * 60 * 60 : int.Parse(seconds);
        }

        // Matchmaking: pairs the account with a second account of the server's own and starts the game for
        // both; the account moves first. Answers the game as sent.
        public Game FindGame(Guid accountId, string name, string imageUrl)
        {
            var players = new List<PlayerIdNamePic>
            {
                new PlayerIdNamePic { Id = accountId, Name = name, ImageUrl = imageUrl },
                new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Opponent", ImageUrl = string.Empty }
            };
            var addData = new BDDAdditionalData { RandomSeed = random.Next() };
            Game game = GameLogicController.CreateNewGame(GameType.BeanDozer, Guid.NewGuid(), TurnTimeSeconds / 60,
                players, addData.RandomSeed);
            game.MetaGameInfos.TimeForTurn = TimeSpan.FromSeconds(TurnTimeSeconds);
            game.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
            game.NetworkGameInfos = new NetworkGameInfos
            {
                AdditionalGameData = addData,
                GameMessages = new List<garvoVoMessageBase>()
            };
            new GameLogicController().StartGame(game, new BDDDummyMessageManager());
            Games[game.Id] = game;
            return Sent(game);
        }

        // The end of the account's turn: the choices sent with it, then the end itself, applied to the
        // server's copy by the rules library's server switch and recorded.
        public bool EndTurn(Guid accountId, EndTurnSignal turn)
        {
            Game game = Games[turn.GameId];
            var record = new MoveRecord(game);
            var controller = new GameLogicController();
            var moves = controller.CreateServerEndTurnTypeSwitch(game, accountId, record);
            foreach (IddNetSignal signal in turn.Signals)
            {
                moves.Switch(signal);
            }
            controller.ServerEndTurn(game, accountId, record);
            record.RequestEndTurn(accountId);
            KeepReplay(game);
            return true;
        }

        // The game held under that id as sent (a copy with its record), or null.
        public Game Game(Guid gameId)
        {
            Game game;
            return Games.TryGetValue(gameId, out game) ? Sent(game) : null;
        }

        // The account's games that it has not archived, as sent.
        public List<Game> AccountGames(Guid accountId)
        {
            var games = new List<Game>();
            foreach (Game game in Games.Values)
            {
                if (game.Players.ContainsKey(accountId) && !Archived.Contains(game.Id))
                {
                    games.Add(Sent(game));
                }
            }
            return games;
        }

        // The replays the account keeps.
        public List<GameReplayData> AccountReplays(Guid accountId)
        {
            var replays = new List<GameReplayData>();
            foreach (GameReplayData replay in Replays.Values)
            {
                if (replay.PlayerOrder.Contains(accountId))
                {
                    replays.Add(replay);
                }
            }
            return replays;
        }

        public bool ArchiveGame(Guid gameId)
        {
            return Archived.Add(gameId);
        }

        // The player to move ran out of time: the other one wins.
        public bool EndGameBecauseOfDueTime(Guid gameId)
        {
            Game game = Games[gameId];
            int winner = game.PlayerGuidsSorted[0] == game.CurrentPlayer ? 1 : 0;
            var record = new MoveRecord(game);
            GameLogicController.EndGameBecauseOfDueTime(game, game.PlayerGuidsSorted[winner], record);
            record.Keep(new NotifyEndGameBecauseOfTimeOutStreamMessage { WinnerId = winner });
            KeepReplay(game);
            return EndedByDueTime.Add(gameId);
        }

        public bool RemoveReplayFromAccount(string gamePrefix, Guid gameId)
        {
            return Replays.Remove(gameId);
        }

        // A game's chat: the server stand-in keeps none, so every thread is empty.
        public IList<object> ChatThread(Guid gameId)
        {
            return new List<object>();
        }

        // An ended game's replay: players in seat order, their names, the additional data and the record.
        private void KeepReplay(Game game)
        {
            if (!game.MetaGameInfos.GameEnded || Replays.ContainsKey(game.Id))
            {
                return;
            }
            var names = new Dictionary<Guid, ReplayPlayerInfo>();
            foreach (Guid id in game.PlayerGuidsSorted)
            {
                names[id] = new ReplayPlayerInfo { Name = game.Players[id].Name, ProfilePic = game.Players[id].ImageUrl };
            }
            Replays[game.Id] = new GameReplayData
            {
                GameId = game.Id,
                PlayerOrder = new List<Guid>(game.PlayerGuidsSorted),
                PlayerDict = names,
                AdditionalGameData = game.NetworkGameInfos.AdditionalGameData,
                Messages = new List<garvoVoMessageBase>(game.NetworkGameInfos.GameMessages)
            };
        }

        // What goes over the wire: a copy of the game, with its additional data and its record so far.
        private static Game Sent(Game game)
        {
            var sent = new Game(game);
            sent.NetworkGameInfos = new NetworkGameInfos
            {
                AdditionalGameData = game.NetworkGameInfos.AdditionalGameData,
                GameMessages = new List<garvoVoMessageBase>(game.NetworkGameInfos.GameMessages)
            };
            return sent;
        }

        // The server's message manager: the rules library tells it each move it applied, which it records
        // in the game's record; what the library shows or asks for is the clients' part.
        private class MoveRecord : BDDDummyMessageManager, IBDDMessageManager
        {
            private readonly Game game;

            public MoveRecord(Game game)
            {
                this.game = game;
            }

            public void Keep(garvoVoMessageBase message)
            {
                message.GameId = game.Id;
                message.MessageID = Guid.NewGuid();
                game.NetworkGameInfos.GameMessages.Add(message);
            }

            public new void RequestPlaceHandPlant(Guid playerId, int index)
            {
                Keep(new RequestPlaceHandPlantMessage(playerId, index));
            }

            public new void RequestCompleteInteger(Guid playerId, int integer)
            {
                Keep(new RequestCompleteIntegerMessage(playerId, integer));
            }

            public new void RequestCompleteInteger2(Guid playerId, int integer, int integer2)
            {
                Keep(new RequestCompleteInteger2Message(playerId, integer, integer2));
            }

            public new void RequestCompleteBoolean(Guid playerId, bool boolean)
            {
                Keep(new RequestCompleteBooleanMessage(playerId, boolean));
            }

            public new void RequestCompleteIntegerBoolean(Guid playerId, int integer, bool boolean)
            {
                Keep(new RequestCompleteIntegerBooleanMessage(playerId, integer, boolean));
            }

            public new void RequestEndTurn(Guid playerId)
            {
                Keep(new RequestEndTurnMessage(playerId));
            }

            public new void RequestEvaluateField(Guid playerId, int fieldIndex)
            {
                Keep(new RequestEvaluateFieldMessage(playerId, fieldIndex));
            }
        }
    }
}

// Stand-in for the maker's game server (garvoVoServer namespace): a plain stand-in that answers the client
// hub's calls in memory and never calls out. It keeps the games handed to it (as plain objects), the turns
// sent for them, archived games and removed replays; it starts no games and sends no messages.
using System;
using System.Collections.Generic;

namespace garvoVoServer
{
    public class GameServer
    {
        public static readonly GameServer Instance = new GameServer();

        public readonly Dictionary<Guid, object> Games = new Dictionary<Guid, object>();
        public readonly Dictionary<Guid, List<object>> Turns = new Dictionary<Guid, List<object>>();
        public readonly HashSet<Guid> Archived = new HashSet<Guid>();
        public readonly HashSet<Guid> EndedByDueTime = new HashSet<Guid>();
        public readonly HashSet<string> RemovedReplays = new HashSet<string>();

        // Records the end of a turn with the choices sent with it.
        public bool EndTurn(Guid gameId, object turn)
        {
            List<object> turns;
            if (!Turns.TryGetValue(gameId, out turns))
            {
                turns = new List<object>();
                Turns[gameId] = turns;
            }
            turns.Add(turn);
            return true;
        }

        // The game held under that id, or null.
        public object Game(Guid gameId)
        {
            object game;
            return Games.TryGetValue(gameId, out game) ? game : null;
        }

        public bool ArchiveGame(Guid gameId)
        {
            return Archived.Add(gameId);
        }

        public bool EndGameBecauseOfDueTime(Guid gameId)
        {
            return EndedByDueTime.Add(gameId);
        }

        public bool RemoveReplayFromAccount(string gamePrefix, Guid gameId)
        {
            return RemovedReplays.Add(gamePrefix + "/" + gameId);
        }

        // A game's chat: the server stand-in keeps none, so every thread is empty.
        public IList<object> ChatThread(Guid gameId)
        {
            return new List<object>();
        }
    }
}

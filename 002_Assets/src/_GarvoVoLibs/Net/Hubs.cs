using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.BaseModel.Blank;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.BDD.Model;
using garvoVoServer;
using Promises;

namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    /// <summary>
    /// A game's hub on the maker's server.
    /// </summary>
    public interface IGameHubBase
    {
    }
}

namespace Assets._GarvoVoLibs.Net
{
    /// <summary>
    /// The account-wide hubs.
    /// </summary>
    public static class Net
    {
        public static readonly SocialHub Social = new SocialHub();
    }

    public class SocialHub
    {
        public Promise<Exception> RemoveReplayFromAccount(RemoveReplayFromAccountSignal signal)
        {
            var def = new Deferred<Exception>();
            GameServer.Instance.RemoveReplayFromAccount(signal.GamePrefix, signal.GameId);
            def.Resolve();
            return def.Promise();
        }

        /// <summary>
        /// The replays this account keeps on the server.
        /// </summary>
        public Promise<List<GameReplayData>, Exception> Replays()
        {
            var def = new Deferred<List<GameReplayData>, Exception>();
            def.Resolve(GameServer.Instance.AccountReplays(garvoVoIdentityManager.Instance.garvoVoId));
            return def.Promise();
        }
    }
}

namespace Assets.Scripts.BDDHubs
{
    /// <summary>
    /// The server's answer to a game request.
    /// </summary>
    public class GameReplySignal
    {
        public Game Game { get; set; }
    }

    /// <summary>
    /// The client of this game's hub on the maker's server: each call is answered by the server,
    /// and its promise settles with the answer.
    /// </summary>
    public class garvoVoGameBDDHub : Assets._GarvoVoLibs.Net.SignalRHubs.IGameHubBase
    {
        public Promise<Exception> EndTurn(EndTurnSignal signal)
        {
            var def = new Deferred<Exception>();
            GameServer.Instance.EndTurn(garvoVoIdentityManager.Instance.garvoVoId, signal);
            def.Resolve();
            return def.Promise();
        }

        public Promise<Exception> ArchiveGame(GuidSignal signal)
        {
            var def = new Deferred<Exception>();
            GameServer.Instance.ArchiveGame(signal.Id);
            def.Resolve();
            return def.Promise();
        }

        public Promise<GuidSignal, Exception> EndGameBecauseOfDueTime(GuidSignal signal)
        {
            var def = new Deferred<GuidSignal, Exception>();
            GameServer.Instance.EndGameBecauseOfDueTime(signal.Id);
            def.Resolve(signal);
            return def.Promise();
        }

        /// <summary>
        /// Fails when the server holds no such game.
        /// </summary>
        public Promise<GameReplySignal, Exception> Game(GameSignal signal)
        {
            var def = new Deferred<GameReplySignal, Exception>();
            var game = GameServer.Instance.Game(signal.GameId);
            if (game == null)
            {
                def.Reject(new Exception("The server holds no game " + signal.GameId));
            }
            else
            {
                def.Resolve(new GameReplySignal { Game = game });
            }
            return def.Promise();
        }

        /// <summary>
        /// Matchmaking: the server pairs this account with another player and answers the game it
        /// started for both.
        /// </summary>
        public Promise<GameReplySignal, Exception> FindGame()
        {
            var def = new Deferred<GameReplySignal, Exception>();
            var account = zfMonoBehaviourSingleton<AccountInformationHolder>.Instance;
            def.Resolve(new GameReplySignal { Game = GameServer.Instance.FindGame(account.Id, account.Name, account.ImageUrl) });
            return def.Promise();
        }

        /// <summary>
        /// This account's games on the server that it has not archived.
        /// </summary>
        public Promise<List<Game>, Exception> AccountGames()
        {
            var def = new Deferred<List<Game>, Exception>();
            def.Resolve(GameServer.Instance.AccountGames(garvoVoIdentityManager.Instance.garvoVoId));
            return def.Promise();
        }

        public Promise<ChatThreadSignal, Exception> RequestChatThreadForGame(GuidSignal signal)
        {
            var def = new Deferred<ChatThreadSignal, Exception>();
            var messages = new List<ChatMessage>();
            foreach (var message in GameServer.Instance.ChatThread(signal.Id))
            {
                messages.Add((ChatMessage)message);
            }
            def.Resolve(new ChatThreadSignal { GameId = signal.Id, ChatThread = new ChatThread { ChatMessages = messages } });
            return def.Promise();
        }
    }
}

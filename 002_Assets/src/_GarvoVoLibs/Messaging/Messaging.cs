using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Assets._GarvoVoSharedScripts.MessageManagerNamespace
{
    /// <summary>
    /// Replays a game's recorded messages onto Game, without showing anything.
    /// </summary>
    public abstract class ReloadMessageManagerBase<TGame>
    {
        public TGame Game { get; set; }

        public abstract void HandleMessage(object concreteStreamMessage);
    }
}

namespace Assets._GarvoVoSharedScripts.Helpers
{
    /// <summary>
    /// The game's generic singletons, for code that does not know the game's types.
    /// </summary>
    public static class BaseManagerHolder
    {
        public static MonoBehaviour OnlinePlayManager { get; set; }

        public static MonoBehaviour GameHolder { get; set; }
    }
}

namespace _GarvoVoLibs
{
    /// <summary>
    /// What a listener gets: the message, and whether it is shown at once (priority) or waits in
    /// the interaction queue.
    /// </summary>
    public class LPMessageEventArgs : EventArgs
    {
        public object Message { get; set; }
        public bool Priority { get; set; }
    }

    /// <summary>
    /// The server's messages reach the client here: Dispatch hands a message to the listeners
    /// registered for its type.
    /// </summary>
    public class LPManager : zfMonoBehaviourSingleton<LPManager>
    {
        private readonly Dictionary<Type, List<EventHandler<LPMessageEventArgs>>> listeners =
            new Dictionary<Type, List<EventHandler<LPMessageEventArgs>>>();

        public void AddListener(Type messageType, EventHandler<LPMessageEventArgs> handler)
        {
            List<EventHandler<LPMessageEventArgs>> handlers;
            if (!listeners.TryGetValue(messageType, out handlers))
            {
                handlers = new List<EventHandler<LPMessageEventArgs>>();
                listeners[messageType] = handlers;
            }
            handlers.Add(handler);
        }

        /// <summary>
        /// Calls every listener of the message's type; a message of no listened type is dropped.
        /// </summary>
        public void Dispatch(object message, bool priority)
        {
            List<EventHandler<LPMessageEventArgs>> handlers;
            if (!listeners.TryGetValue(message.GetType(), out handlers))
            {
                Db.Log("No listener for " + message.GetType().Name);
                return;
            }
            var args = new LPMessageEventArgs { Message = message, Priority = priority };
            foreach (var handler in handlers.ToArray())
            {
                handler(this, args);
            }
        }
    }

    /// <summary>
    /// The connection to the game server: its hub, the game prefix, and the assembly whose types
    /// the server's messages are read as.
    /// </summary>
    public class SRManager : zfMonoBehaviourSingleton<SRManager>
    {
        public object Hub { get; private set; }
        public string GamePrefix { get; private set; }
        public Assembly ModelAssembly { get; private set; }

        public void SetConnection<THub>(Assembly assembly, string gamePrefix, THub hub)
        {
            ModelAssembly = assembly;
            GamePrefix = gamePrefix;
            Hub = hub;
        }
    }
}

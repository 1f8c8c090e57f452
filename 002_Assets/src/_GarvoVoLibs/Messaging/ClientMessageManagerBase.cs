using System;
using System.Collections.Generic;
using _GarvoVoLibs;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Displays;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.MatchMaking;
using Promises;

namespace _GarvoVoSharedScripts.MessageManagerNamespace
{
    /// <summary>
    /// The client's message manager: what the game logic and the server ask the client to show or
    /// do becomes a command, and the commands run one after another, each once the previous one's
    /// promise has settled. Displays (and the local player's requests) come first; interactions
    /// from outside wait in the interaction queue until no display is pending.
    /// </summary>
    public abstract class ClientMessageManagerBase<TGame, TPlayer, TStats, TSelf> : zfMonoBehaviourSingleton<TSelf>
        where TGame : IBaseGameBase
        where TSelf : UnityEngine.MonoBehaviour
    {
        private readonly Queue<ICommand> displayQueue = new Queue<ICommand>();
        private readonly Queue<ICommand> interactionQueue = new Queue<ICommand>();
        private ICommand running;
        private bool pumping;

        /// <summary>
        /// The local players' choices of an online turn, sent with the turn's end.
        /// </summary>
        public List<IddNetSignal> QueuedServerMessages = new List<IddNetSignal>();

        public abstract IGameHubBase GetGameHub();

        protected abstract void SetSpecificGameReferences();

        protected abstract void RegisterListeners();

        public abstract void DisplayEndGameBecauseOfDueTime(int winnerIndex, Guid gameid, bool priority);

        void Start()
        {
            SetSpecificGameReferences();
            RegisterListeners();
        }

        /// <summary>
        /// True while a command runs or waits.
        /// </summary>
        public bool Busy
        {
            get { return running != null || displayQueue.Count > 0 || interactionQueue.Count > 0; }
        }

        /// <summary>
        /// True while a command of the type waits in a queue.
        /// </summary>
        public bool Waits<T>() where T : ICommand
        {
            foreach (ICommand command in displayQueue)
            {
                if (command is T)
                {
                    return true;
                }
            }
            foreach (ICommand command in interactionQueue)
            {
                if (command is T)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Something to show: it runs once the command running now (if any) and the displays and
        /// requests before it are done, ahead of the waiting interactions.
        /// </summary>
        protected void TryDisplay(ICommand command)
        {
            displayQueue.Enqueue(command);
            Pump();
        }

        /// <summary>
        /// A local player's choice: queued like a display.
        /// </summary>
        protected void TryRequest(ICommand command)
        {
            displayQueue.Enqueue(command);
            Pump();
        }

        /// <summary>
        /// A move from outside (the server, a replay): it waits until no display is pending.
        /// </summary>
        protected void TryInteraction(ICommand command)
        {
            interactionQueue.Enqueue(command);
            Pump();
        }

        /// <summary>
        /// Drops every waiting command; a command still running is let go, and its promise no
        /// longer holds the queue.
        /// </summary>
        public void EmptyQueues()
        {
            displayQueue.Clear();
            interactionQueue.Clear();
            running = null;
        }

        // Runs commands while none is pending; a promise that settles later starts the next one.
        private void Pump()
        {
            if (pumping)
            {
                return;
            }
            pumping = true;
            try
            {
                while (running == null && (displayQueue.Count > 0 || interactionQueue.Count > 0))
                {
                    ICommand command = displayQueue.Count > 0 ? displayQueue.Dequeue() : interactionQueue.Dequeue();
                    running = command;
                    Promise<Exception> promise = null;
                    try
                    {
                        promise = command.Execute();
                    }
                    catch (Exception e)
                    {
                        Db.LogException(command.GetType().Name + " failed: ", e);
                    }
                    if (promise == null)
                    {
                        running = null;
                        continue;
                    }
                    promise.Done(() => Settled(command)).Fail(e =>
                    {
                        Db.LogException(command.GetType().Name + " failed: ", e);
                        Settled(command);
                    });
                }
            }
            finally
            {
                pumping = false;
            }
        }

        private void Settled(ICommand command)
        {
            if (running != command)
            {
                return;
            }
            running = null;
            Pump();
        }

        /// <summary>
        /// Starts a new game: the start command creates it, shows it and starts it.
        /// </summary>
        public void DisplayStartGame(bool local, GameType gameType, Guid[] aiPlayers, List<PlayerIdNamePic> players,
            Guid[] localPlayers, Guid gameId, int turnTimeMinutes, IAdditionalGameData additionalGameData)
        {
            TryDisplay(new DisplayStartGameCommand(local, gameType, aiPlayers, players, localPlayers, gameId,
                turnTimeMinutes, additionalGameData));
        }

        /// <summary>
        /// Shows a held game again: rebuilt from its recorded messages when the server sent them,
        /// else as it is stored.
        /// </summary>
        public void DisplayReloadGame(TGame game, bool isLocal)
        {
            if (game.NetworkGameInfos != null && game.NetworkGameInfos.GameMessages != null)
            {
                TryDisplay(new Assets.Scripts.Commands.Display.DisplayReloadGameV2Command(game, isLocal));
            }
            else
            {
                TryDisplay(new DisplayReloadGameCommand(game, isLocal));
            }
        }

        public void DisplayReplayGame(GameReplayData data)
        {
            TryDisplay(new DisplayReplayGameCommand(data));
        }

        /// <summary>
        /// Leaves the game on screen for the menu (toRunning: straight to the running games).
        /// </summary>
        public void RequestBackToMenu(bool toRunning)
        {
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.EndGame(toRunning);
        }

        /// <summary>
        /// Switches to another game that the server holds.
        /// </summary>
        public void RequestChangeGame(Guid gameId)
        {
            TryRequest(new RequestChangeGameCommand(gameId));
        }

        public void RequestSurrenderAction(Guid surrenderingPlayerId, Guid gameId)
        {
            TryDisplay(new DisplaySurrenderCommand(surrenderingPlayerId, gameId));
        }
    }
}

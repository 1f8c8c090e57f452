using System;
using System.Collections.Generic;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Bridges;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using garvoVo.Logic.BDD.Model.Actions;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Starts a new game: creates its data, registers it as the game on screen, starts its AIs,
    /// opens the game screen and then runs the ready-to-play command, which starts the game
    /// logic with the MessageManager.
    /// </summary>
    public abstract class DisplayStartGameCommandBase<TGame, TPlayer, TStats> : ICommand
    {
        protected bool local;
        protected GameType gameType;
        protected Guid[] aiPlayers;
        protected List<PlayerIdNamePic> PlayerIdNamePics;
        protected Guid[] localPlayers;
        protected Guid gameId;
        protected int turntimeminutes;
        protected IAdditionalGameData additionalGameData;

        protected DisplayStartGameCommandBase(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> playerIdNamePics,
            Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData)
        {
            this.local = local;
            this.gameType = gameType;
            this.aiPlayers = aiplayers;
            this.PlayerIdNamePics = playerIdNamePics;
            this.localPlayers = localplayers;
            this.gameId = gameid;
            this.turntimeminutes = turntimeminutes;
            this.additionalGameData = additionalGameData;
        }

        protected abstract GameData<TGame, TPlayer, TStats> CreateGameData();

        protected abstract void InitAIs(Guid gameID);

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            var gameData = CreateGameData();
            gameData.AiPlayers.AddRange(aiPlayers);
            gameData.LocalPlayers.AddRange(localPlayers);
            GameHolderBase<TGame, TPlayer, TStats>.Instance.Games[gameId] = gameData;
            GameHolderBase<TGame, TPlayer, TStats>.Instance.CurrentGameGuid = gameId;
            InitAIs(gameId);
            zfMonoBehaviourSingleton<TopPanelManager>.Instance.ChangeState(GameState.InGame);
            MainGameScreenManager.Instance.InitGameScreen(false, false, gameId).Done(() =>
            {
                zfTransitionQueueManager.Instance.Play("PlayStart");
                new DisplayReadyToPlayCommand(gameId).Execute().Done(() => def.Resolve()).Fail(e => def.Reject(e));
            });
            return def.Promise();
        }
    }

    /// <summary>
    /// The game is ready: the game's own setup, then its start animation, then the game logic's
    /// start; the command is done once the start is.
    /// </summary>
    public abstract class DisplayReadyToPlayCommandBase : ICommand
    {
        protected Guid gameId;

        protected DisplayReadyToPlayCommandBase(Guid gameid)
        {
            gameId = gameid;
        }

        protected abstract Promise StartGameAnimation();

        protected abstract void AdditionalSetup();

        protected abstract Promise StartGame();

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            AdditionalSetup();
            StartGameAnimation().Done(() => StartGame().Done(() => def.Resolve()));
            return def.Promise();
        }
    }

    /// <summary>
    /// Shows a held game again and resumes it where it waits: registers it as the game on
    /// screen, starts its AIs, opens the game screen, plays the game's animations, then hands the
    /// pending step to the MessageManager (or shows the end of a finished game).
    /// </summary>
    public abstract class DisplayReloadGameCommandBase<TGame, TPlayer, TStats> : ICommand where TGame : IBaseGameBase
    {
        protected TGame game;
        protected bool isLocal;

        protected DisplayReloadGameCommandBase(TGame game, bool isLocal)
        {
            this.game = game;
            this.isLocal = isLocal;
        }

        protected abstract void AdditonalSetup();

        protected abstract Promise AdditionalStartGameAnimations();

        // Brings the game to its present state before it is shown; a stored game already is.
        protected virtual void RebuildGame()
        {
        }

        protected virtual void InitAI(int index)
        {
            AIHolder.Instance.InitAI(index, (Game)(object)game, true);
        }

        protected virtual void DisplayEndGame()
        {
            MainGameScreenManager.Instance.DisplayEndGame();
        }

        /// <summary>
        /// Resumes at the step the game waits for: the end of a finished game, a pending action,
        /// or the hand planting.
        /// </summary>
        protected virtual void DisplayReloadedGame()
        {
            var bddGame = (Game)(object)game;
            var messageManager = zfMonoBehaviourSingleton<MessageManager>.Instance;
            MainGameScreenManager.Instance.LastStadium = new Game(bddGame);
            var action = bddGame.RoundDescription.ActionToComplete;
            if (bddGame.GamePhase == GamePhase.EndPhase)
            {
                messageManager.DisplayEndGame(bddGame.MetaGameInfos.WinnerId);
            }
            else if (action == null)
            {
                messageManager.InteractionHandPlantingPhase(bddGame.CurrentPlayer, true);
            }
            else if (action.Type == ActionType.AcceptGift)
            {
                messageManager.InteractionAcceptGift(bddGame.CurrentPlayer, ((AcceptGiftAction)action).CardType, true);
            }
            else if (action.Type == ActionType.ChooseCardToGift)
            {
                messageManager.InteractionGiftingPhase(bddGame.CurrentPlayer, true);
            }
            else if (action.Type == ActionType.ChooseExactCardToGift)
            {
                messageManager.InteractionChooseExactCardToGift(bddGame.CurrentPlayer, ((ChooseExactCardToGiftAction)action).CardType, true);
            }
            else if (action.Type == ActionType.PlantBeanFromGift)
            {
                GiftsToPlaceManager.Instance.lastPlacingPlayer = Guid.Empty;
                messageManager.InteractionGiftPlantingPhase(bddGame.CurrentPlayer, bddGame.GiftsToPlace[bddGame.CurrentPlayer], true);
            }
            else if (action.Type == ActionType.DiscardBohnus)
            {
                messageManager.InteractionDiscardBohnus(bddGame.CurrentPlayer);
            }
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            RebuildGame();
            // Moves of a turn left unfinished were never sent: the game goes on as it is held.
            zfMonoBehaviourSingleton<MessageManager>.Instance.QueuedServerMessages.Clear();
            var holder = GameHolderBase<TGame, TPlayer, TStats>.Instance;
            GameData<TGame, TPlayer, TStats> data;
            if (!holder.Games.TryGetValue(game.Id, out data))
            {
                data = new GameData<TGame, TPlayer, TStats>();
                holder.Games[game.Id] = data;
            }
            data.Data = game;
            data.IsLocal = isLocal;
            // A game the server sent is played here by this account.
            Guid ownId = garvoVoIdentityManager.Instance.garvoVoId;
            if (data.LocalPlayers.Count == 0 && ((Game)(object)game).Players.ContainsKey(ownId))
            {
                data.LocalPlayers.Add(ownId);
            }
            holder.CurrentGameGuid = game.Id;
            AdditonalSetup();
            foreach (Guid ai in data.AiPlayers)
            {
                InitAI(((Game)(object)game).PlayerGuidsSorted.IndexOf(ai));
            }
            zfMonoBehaviourSingleton<TopPanelManager>.Instance.ChangeState(GameState.InGame);
            MainGameScreenManager.Instance.InitGameScreen(false, false, game.Id);
            zfTransitionQueueManager.Instance.Play("PlayStart");
            AdditionalStartGameAnimations().Done(() =>
            {
                DisplayReloadedGame();
                if (game.MetaGameInfos.GameEnded)
                {
                    DisplayEndGame();
                }
                def.Resolve();
            });
            return def.Promise();
        }
    }

    /// <summary>
    /// Reloads a network game by building it anew from the data it was created from and
    /// replaying its recorded messages, then shows it like any reload.
    /// </summary>
    public abstract class DisplayReloadGameV2CommandBase<TGame, TPlayer, TStats> : DisplayReloadGameCommandBase<TGame, TPlayer, TStats>
        where TGame : IBaseGameBase
    {
        protected DisplayReloadGameV2CommandBase(TGame game, bool isLocal) : base(game, isLocal)
        {
        }

        protected _GarvoVoSharedScripts.MessageManagerNamespace.ReloadMessageManagerBase<TGame> ReloadMessageManager { get; set; }

        protected abstract void HandleReloadMessageManagerMessage(garvoVo.Logic.Base.garvoVoMessaging.garvoVoMessageBase action);

        protected abstract TGame CreateGameFromAddtionalData(TGame game);

        protected abstract void StartGame(TGame game);

        protected abstract override void InitAI(int index);

        protected abstract override void DisplayReloadedGame();

        protected abstract override void DisplayEndGame();

        protected override void RebuildGame()
        {
            NetworkGameInfos infos = game.NetworkGameInfos;
            MetaGameInfos meta = game.MetaGameInfos;
            game = CreateGameFromAddtionalData(game);
            game.NetworkGameInfos = infos;
            StartGame(game);
            foreach (var message in infos.GameMessages)
            {
                HandleReloadMessageManagerMessage(message);
            }
            // The server's turn time and due time stand, not the ones of the moment it was rebuilt.
            meta.ValueCopy(game.MetaGameInfos);
        }
    }

    /// <summary>
    /// Replays a recorded game: builds it anew, shows it, starts it, and lets the replay manager
    /// play its recorded moves.
    /// </summary>
    public abstract class DisplayReplayGameCommandBase<TGame, TPlayer, TStats> : ICommand
    {
        protected GameReplayData data;

        protected DisplayReplayGameCommandBase(GameReplayData data)
        {
            this.data = data;
        }

        protected abstract Promise AdditionalStartGameAnimations();

        protected abstract GameData<TGame, TPlayer, TStats> CreateGameData();

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            var gameData = CreateGameData();
            GameHolderBase<TGame, TPlayer, TStats>.Instance.Games[data.GameId] = gameData;
            GameHolderBase<TGame, TPlayer, TStats>.Instance.CurrentGameGuid = data.GameId;
            zfMonoBehaviourSingleton<TopPanelManager>.Instance.ChangeState(GameState.InGame);
            MainGameScreenManager.Instance.InitGameScreen(true, false, data.GameId);
            zfTransitionQueueManager.Instance.Play("PlayStart");
            GameControllerBridge.StartGame((Game)(object)gameData.Data, zfMonoBehaviourSingleton<MessageManager>.Instance);
            AdditionalStartGameAnimations().Done(() =>
            {
                ReplayManager.Instance.Play(data.GameId, data.Messages);
                ReplayManager.Instance.ToggleControls(true);
                def.Resolve();
            });
            return def.Promise();
        }
    }
}

namespace Assets.Scripts.Commands.Requests
{
    /// <summary>
    /// Switches to another game: fetches it from the server, lets the game register it, and
    /// shows it.
    /// </summary>
    public abstract class RequestChangeGameCommandBase : ICommand
    {
        protected Guid gameId;

        protected RequestChangeGameCommandBase(Guid gameid)
        {
            gameId = gameid;
        }

        protected abstract void AdditionalGameSetupStep(IBaseGameBase game);

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            var signal = new garvoVo.BaseLogic.garvoVoMessaging.Signals.Games.GameSignal { GameId = gameId };
            MessageManager.GameHub.Game(signal).Done(reply =>
            {
                AdditionalGameSetupStep(reply.Game);
                zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.ReloadGame(reply.Game);
                def.Resolve();
            }).Fail(e => def.Reject(e));
            return def.Promise();
        }
    }
}

namespace Assets.Scripts.Commands.Displays
{
    /// <summary>
    /// A player gives up: the game logic ends the game, shown when it is the game on screen.
    /// </summary>
    public class DisplaySurrenderCommand : ICommand
    {
        private readonly Guid loserId;
        private readonly Guid gameId;

        public DisplaySurrenderCommand(Guid loserId, Guid gameId)
        {
            this.loserId = loserId;
            this.gameId = gameId;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            Game data = GameHolder.Instance.Games[gameId].Data;
            if (GameHolder.Instance.CurrentGameGuid == gameId)
            {
                GameControllerBridge.Surrender(data, loserId, zfMonoBehaviourSingleton<MessageManager>.Instance);
            }
            else
            {
                GameLogicController.Surrender(data, loserId, new BDDDummyMessageManager());
            }
            def.Resolve();
            return def.Promise();
        }
    }
}

/*
 * Supplies the game-specific steps of DisplayReloadGameV2CommandBase for reloading a saved game. A
 * fresh Game is built from the saved game's type, id, turn time, players and random seed. Incoming
 * messages go through a lazily created ReloadMessageManager. DisplayReloadedGame then picks where
 * to resume, from the phase or the pending action. Game over, a known pending action and hand
 * planting are the only resumable states; anything else throws.
 */
using System;
using System.Linq;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BDD.AI;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using Newtonsoft.Json;
using Promises;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayReloadGameV2Command :
        DisplayReloadGameV2CommandBase<Game, Player, Statistics>
    {
        public DisplayReloadGameV2Command (object game, bool isLocal)
            : base((Game)game, isLocal)
        {
        }

        protected override void HandleReloadMessageManagerMessage(
            garvoVo.Logic.Base.garvoVoMessaging.garvoVoMessageBase action)
        {
            // The ReloadMessageManager is created on the first message and reused for each later
            // one, bound to this.game as it is at creation.
            if (this.ReloadMessageManager == null)
            {
                this.ReloadMessageManager = 
                    new ReloadMessageManager(true)
                {
                    Game = this.game
                };
            }

            this.ReloadMessageManager.HandleMessage(action);
        }

        protected override Game CreateGameFromAddtionalData(
            Game game)
        {
            // Direct cast: if AdditionalGameData is not a BDDAdditionalData, this throws
            // InvalidCastException.
            BDDAdditionalData addData = 
                (BDDAdditionalData)game.NetworkGameInfos.AdditionalGameData;

            // Players go in PlayerGuidsSorted order with names and images taken from the saved
            // game, and the saved RandomSeed is passed on instead of a new one. TimeForTurn is
            // truncated to whole minutes, so a 90-second turn becomes 1.
            return GameLogicController.CreateNewGame(
                game.MetaGameInfos.GameType, game.Id, 
                (int)game.MetaGameInfos.TimeForTurn.TotalMinutes, 
                game.PlayerGuidsSorted.Select(id => new garvoVo.BaseLogic.MatchMaking.PlayerIdNamePic { Id = id, Name = game.Players[id].Name, ImageUrl = game.Players[id].ImageUrl }).ToList(), 
                addData.RandomSeed);
        }

        protected override void StartGame(Game game)
        {
            // The start goes to a dummy message manager, so it shows nothing: the replayed messages
            // rebuild the state.
            new GameLogicController().StartGame(game, 
                new BDDDummyMessageManager());
        }

        /// <summary>
        /// Hides the menu's AdditionalBackgrounds object; unlike DisplayReadyToPlayCommand, there
        /// is no null check here.
        /// </summary>
        protected override void AdditonalSetup()
        {
            ((MenuManager)MenuManager.Instance).AdditionalBackgrounds.SetActive(false);
        }

        /// <summary>
        /// Switches the top panel to InGame, then chains the simple new-turn overlay and a HUD
        /// refresh, resolving only after both finish.
        /// </summary>
        protected override Promise AdditionalStartGameAnimations()
        {
            Deferred def = new Deferred();
            TopPanelManager.Instance.ChangeState(GameState.InGame);
            NewTurnOverlay.Instance.SimpleNewTurn(false).Done(() =>
            {
                MainGameScreenManager.Instance.UpdateHUDInfos().Done(() =>
                {
                    def.Resolve();
                });
            });
            return def.Promise();
        }

        /// <summary>
        /// Sets up the AI at the given index on this.game through the AI holder, passing true along
        /// unchanged.
        /// </summary>
        protected override void InitAI(int index)
        {
            AIHolderBase<
                    IAIObject<IbddAI, Game>, IbddAI, Game>.Instance.InitAI(
                index, this.game, true);
        }

        protected override void DisplayReloadedGame()
        {
            // LastStadium receives a new Game built from this.game and its Copy flag is cleared
            // before the "PlayStart" transition is queued.
            MainGameScreenManager.Instance.LastStadium =
                new Game(this.game);
            MainGameScreenManager.Instance.LastStadium.Copy = false;
            zfTransitionQueueManager.Instance.Play("PlayStart");
            // Game over is checked first, so an ended game shows the end screen even if an action
            // is still recorded as pending.
            if (this.game.GamePhase == GamePhase.EndPhase)
            {
                MessageManager.Instance.DisplayEndGame(
                    this.game.MetaGameInfos.WinnerId);
            }
            else if (this.game.RoundDescription.ActionToComplete
                != null)
            {
                switch (
                this.game.RoundDescription.ActionToComplete.Type)
                {
                    // Each case restarts the interaction for the current player. Where a card type
                    // is needed, the pending action is cast to its concrete action class to read
                    // CardType.
                    case garvoVo.Logic.BDD.Model.Actions.ActionType
                        .AcceptGift:
                        MessageManager.Instance.InteractionAcceptGift(
                            this.game.CurrentPlayer,
                            (this.game.RoundDescription.ActionToComplete
                                as garvoVo.Logic.BDD.Model.Actions.AcceptGiftAction)
                            .CardType, 
                            true);
                        break;
                    case garvoVo.Logic.BDD.Model.Actions.ActionType
                        .ChooseCardToGift:
                        MessageManager.Instance.InteractionGiftingPhase(
                            this.game.CurrentPlayer, true);
                        break;
                    case garvoVo.Logic.BDD.Model.Actions.ActionType
                        .ChooseExactCardToGift:
                        MessageManager.Instance
                            .InteractionChooseExactCardToGift(
                                this.game.CurrentPlayer,
                                (this.game.RoundDescription.ActionToComplete
                                as garvoVo.Logic.BDD.Model.Actions.ChooseExactCardToGiftAction)
                                .CardType, 
                                 true);
                        break;
                    case garvoVo.Logic.BDD.Model.Actions.ActionType
                        .PlantBeanFromGift:
                        GiftsToPlaceManager.Instance.lastPlacingPlayer 
                            = Guid.Empty;
                        MessageManager.Instance
                            .InteractionGiftPlantingPhase(
                                this.game.CurrentPlayer,
                                this.game.GiftsToPlace
                                [this.game.CurrentPlayer], true);
                        break;
                    case garvoVo.Logic.BDD.Model.Actions.ActionType
                        .DiscardBohnus:
                        MessageManager.Instance.InteractionDiscardBohnus(
                            this.game.CurrentPlayer);
                        break;
                    default:
                        // Any other ActionType aborts the reload with an exception naming that
                        // type.
                        throw new Exception("Cant handle start from: " +
                            this.game.RoundDescription.ActionToComplete
                            .Type);
                }
                }
                else if (this.game.GamePhase == GamePhase
                    .HandPlantingPhase)
                {
                    // With no pending action, a game in HandPlantingPhase resumes at hand planting
                    // for the current player.
                    MessageManager.Instance
                            .InteractionHandPlantingPhase(
                                this.game.CurrentPlayer, true);
                }
                else
                {
                    // Neither game over, a pending action, nor HandPlantingPhase applies, so the
                    // reload fails.
                    throw new Exception("Don't know where to start from");
                }
        }

        /// <summary>
        /// For a reloaded finished game: reinitialises the screen data, shows the end game, then
        /// starts the "Exit" transition with a null callback.
        /// </summary>
        protected override void DisplayEndGame()
        {
            MainGameScreenManager.Instance.InitData();
            MainGameScreenManager.Instance.DisplayEndGame();
            MainGameScreenManager.Instance.MenuTweener.StartTransition(
                "Exit", null);
        }
    }
}

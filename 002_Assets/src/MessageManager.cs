/*
 * Connects the game rules to the client's display and server traffic. Its callbacks wrap each game
 * event in a command and pass it to one of three inherited channels: TryDisplay for shown events,
 * TryInteraction for steps that wait on the player, and TryRequest for the player's own moves.
 * RegisterListeners subscribes to six request messages that arrive through LPManager. A message
 * for the game now on screen is queued for display. A message for another game held on this client
 * is applied straight to that game's stored data. SetSpecificGameReferences creates the static hub
 * that GetGameHub returns.
 */
using garvoVo.Logic.BDD.Messages.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseController;
using Assets.Scripts.Commands;
using garvoVo.Logic.BDD.Model;
using garvoVo.Logic.Base.garvoVoMessaging;
using Assets._GarvoVoSharedScripts.Helpers;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using Assets.Scripts.BDDHubs;
using _GarvoVoSharedScripts.MessageManagerNamespace;
using garvoVo.Logic.BDD.Controller;
using Assets.Scripts.Commands.Displays;
using Assets.Scripts.Commands.Display;
using garvoVo.Logic.Base;
using System.Reflection;

using _GarvoVoLibs;

public class MessageManager : ClientMessageManagerBase<Game, Player, Statistics, MessageManager>, IBDDMessageManager
{

    /// <summary>
    /// Static, so every MessageManager shares one hub. It stays null until
    /// SetSpecificGameReferences assigns it, and each later call replaces it with a new instance.
    /// </summary>
    public static garvoVoGameBDDHub GameHub;

    public string GamePrefix;

    public MessageManager()
    {

    }

    /// <summary>
    /// Acts only when gameid is the game on screen; events for other games are dropped here.
    /// </summary>
    public override void DisplayEndGameBecauseOfDueTime(int winnerid, Guid gameid, bool priority)
    {
        if (GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid != gameid) return;
        var game = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data;

        // winnerid is an index into PlayerGuidsSorted, and the loser is the first player key that
        // differs from the winner's Guid. Example: with PlayerGuidsSorted [A, B] and winnerid 1,
        // the winner is B and the loser is A. First throws if no other key exists, and an index
        // outside the list throws before that.
        var loserId = game.Players.Keys.First(guid => guid != game.PlayerGuidsSorted[winnerid]);

        // A timeout win is shown as the loser's surrender, so it reuses the surrender command
        // rather than a command of its own.
        TryDisplay(new DisplaySurrenderCommand(loserId, gameid));
    }

    /// <summary>
    /// Unlike most display wrappers here, this one goes through TryInteraction, the same channel
    /// the non-priority request displays use.
    /// </summary>
    public void DisplayRequestEndTurn(Guid playerId)
    {
        TryInteraction(new DisplayEndTurnCommand(playerId));
    }

    public void DisplayStartTutorial()
    {
        TryDisplay(new DisplayStartTutorialCommand());
    }

    public override IGameHubBase GetGameHub()
    {
        return GameHub;
    }

    /// <summary>
    /// The assembly that holds GiftCard, together with the prefix "bdd", is handed to SRManager
    /// along with the new hub. The identity manager's prefix is set before the connection is made.
    /// </summary>
    protected override void SetSpecificGameReferences()
    {
        Assembly assembly = typeof(GiftCard).Assembly;

        garvoVoIdentityManager.Instance.SetGamePrefix("bdd");
        GameHub = new garvoVoGameBDDHub();
        SRManager._.SetConnection<garvoVoGameBDDHub>(assembly, "bdd", GameHub);

        // Publishes the game-specific generic singletons through the non-generic
        // BaseManagerHolder, so code that lacks the Game, Player and Statistics type arguments can
        // still reach them.
        BaseManagerHolder.OnlinePlayManager = OnlinePlayManagerBase<Game, Player, Statistics>.Instance;
        BaseManagerHolder.GameHolder = GameHolderBase<Game, Player, Statistics>.Instance;
    }

    /// <summary>
    /// All six listeners share one pattern; only the message type, the GameLogicController call and
    /// the display method differ. A message for a game not in Games is only logged.
    /// </summary>
    protected override void RegisterListeners()
    {
        LPManager._.AddListener(typeof(RequestCompleteIntegerMessage), (sender, args) =>
        {
            var message = (RequestCompleteIntegerMessage)args.Message;
            // Games holds every game known to this client, not just the one on screen.
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                // A game in the background is advanced at once instead of being queued for
                // display.
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    // BDDDummyMessageManager is passed in place of this manager, so the rule call
                    // for a background game does not go through this manager's display and request
                    // commands.
                    GameLogicController.RequestCompleteInteger(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data,
                        message.PlayerId, new BDDDummyMessageManager(), message.Integer);
                    // An empty CurrentGameGuid means no game is open, so the menu's entry for that
                    // game is refreshed; otherwise GoToNextGameManager refreshes its data while
                    // another game stays on screen.
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(message.GameId);
                    }
                    else
                    {
                        GoToNextGameManager._.UpdateData();
                    }
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                {
                    // args.Priority picks the channel: true goes to TryDisplay, false to
                    // TryInteraction (see the region below).
                    DisplayRequestCompleteInteger(message.PlayerId, message.Integer, args.Priority);
                }
            }
            else
            {
                // A message for a game this client does not hold is logged and dropped, with no
                // state change and no display.
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        // Same flow as the integer listener, but the request carries two integers and both are
        // passed on.
        LPManager._.AddListener(typeof(RequestCompleteInteger2Message), (sender, args) =>
        {
            var message = (RequestCompleteInteger2Message)args.Message;
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestCompleteInteger2(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data,
                        message.PlayerId, new BDDDummyMessageManager(), message.Integer, message.Integer2);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(message.GameId);
                    }
                    else
                    {
                        GoToNextGameManager._.UpdateData();
                    }
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                {
                    DisplayRequestCompleteInteger2(message.PlayerId, message.Integer, message.Integer2, args.Priority);
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        // Same flow, but the request carries a boolean.
        LPManager._.AddListener(typeof(RequestCompleteBooleanMessage), (sender, args) =>
        {
            var message = (RequestCompleteBooleanMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestCompleteBoolean(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data,
                        message.PlayerId, new BDDDummyMessageManager(), message.Boolean);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(message.GameId);
                    }
                    else
                    {
                        GoToNextGameManager._.UpdateData();
                    }
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                {
                    DisplayRequestCompleteBoolean(message.PlayerId, message.Boolean, args.Priority);
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        // Same flow, but the request carries an integer and a boolean, in that order.
        LPManager._.AddListener(typeof(RequestCompleteIntegerBooleanMessage), (sender, args) =>
        {
            var message = (RequestCompleteIntegerBooleanMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestCompleteIntegerBoolean(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data,
                        message.PlayerId, new BDDDummyMessageManager(), message.Integer, message.Boolean);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(message.GameId);
                    }
                    else
                    {
                        GoToNextGameManager._.UpdateData();
                    }
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                {
                    DisplayRequestCompleteIntegerBoolean(message.PlayerId, message.Integer,
                        message.Boolean, args.Priority);
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        // Same flow; FieldIndex names the field to evaluate.
        LPManager._.AddListener(typeof(RequestEvaluateFieldMessage), (sender, args) =>
        {
            var message = (RequestEvaluateFieldMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestEvaluateField(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data,
                        message.PlayerId, new BDDDummyMessageManager(), message.FieldIndex);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(message.GameId);
                    }
                    else
                    {
                        GoToNextGameManager._.UpdateData();
                    }
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                {
                    DisplayRequestEvaluateField(message.PlayerId, message.FieldIndex, args.Priority);
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        // The place-hand-plant message maps to GameLogicController.RequestPlantCard for background
        // games. On screen it maps to DisplayRequestPlaceHandPlant, with Index passed through
        // unchanged.
        LPManager._.AddListener(typeof(RequestPlaceHandPlantMessage), (sender, args) =>
        {
            var message = (RequestPlaceHandPlantMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestPlantCard(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data,
                        message.PlayerId, new BDDDummyMessageManager(), message.Index);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(message.GameId);
                    }
                    else
                    {
                        GoToNextGameManager._.UpdateData();
                    }
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                {
                    DisplayRequestPlaceHandPlant(message.PlayerId, message.Index, args.Priority);
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });
    }

    /// <summary>
    /// The display wrappers from here on each build one command from their arguments and queue it
    /// with TryDisplay; none of them reads game state.
    /// </summary>
    public void DisplayCardsDrawn(Guid playerId, List<BeanType> newcards)
    {
        TryDisplay(new DisplayCardsDrawnCommand(playerId, newcards));
    }

    public void DisplayBohnusDiscarded(Guid playerId, BohnusCard bohnusCard)
    {
        TryDisplay(new DisplayBohnusDiscardedCommand(playerId, bohnusCard));
    }

    public void DisplayBohnusDrawn(Guid playerId, List<BohnusCard> newcards)
    {
        TryDisplay(new DisplayBohnusDrawnCommand(playerId, newcards));
    }

    public void DisplayFieldEvaluated(Guid playerId, int fieldindex, int score)
    {
        TryDisplay(new DisplayFieldEvaluatedCommand(playerId, fieldindex, score));
    }

    public void DisplayEndGame(Guid winnerId)
    {
        TryDisplay(new DisplayEndGameCommand(winnerId));
    }

    public void DisplayReshuffleBohnus()
    {
        TryDisplay(new DisplayReshuffleBohnusCommand());
    }

    public void DisplayCardPlanted(Guid playerId, int fieldIndex, BeanType cardType)
    {
        TryDisplay(new DisplayCardPlantedCommand(playerId, fieldIndex, cardType));
    }

    /// <summary>
    /// Each overload without reload passes false, matching a call to the reload overload with
    /// reload set to false.
    /// </summary>
    public void InteractionHandPlantingPhase(Guid playerId)
    {
        TryDisplay(new InteractionHandPlantingPhaseCommand(playerId, false));
    }
    public void InteractionHandPlantingPhase(Guid playerId, bool reload)
    {
        TryDisplay(new InteractionHandPlantingPhaseCommand(playerId, reload));
    }

    /// <summary>
    /// The reload flag is copied into the command unchanged, as in the other interaction overloads.
    /// </summary>
    public void InteractionGiftingPhase(Guid playerId, bool reload)
    {
        TryDisplay(new InteractionGiftingPhaseCommand(playerId, reload));
    }
    public void InteractionGiftingPhase(Guid playerId)
    {
        TryDisplay(new InteractionGiftingPhaseCommand(playerId, false));
    }

    public void InteractionGiftPlantingPhase(Guid playerId, List<BeanType> cardsToPlace, bool reload)
    {
        TryDisplay(new InteractionGiftPlantingPhaseCommand(playerId, cardsToPlace, reload));
    }

    public void InteractionGiftPlantingPhase(Guid playerId, List<BeanType> cardsToPlace)
    {
        TryDisplay(new InteractionGiftPlantingPhaseCommand(playerId, cardsToPlace, false));
    }

    public void InteractionAcceptGift(Guid playerId, BeanType offeredType, bool reload)
    {
        TryDisplay(new InteractionAcceptGiftCommand(playerId, offeredType, reload));
    }

    public void InteractionAcceptGift(Guid playerId, BeanType offeredType)
    {
        TryDisplay(new InteractionAcceptGiftCommand(playerId, offeredType, false));
    }

    /// <summary>
    /// No reload overload exists for this command or for InteractionEndTurn; their constructors
    /// take only the player.
    /// </summary>
    public void InteractionDiscardBohnus(Guid playerId)
    {
        TryDisplay(new InteractionDiscardBohnusCommand(playerId));
    }

    public void InteractionEndTurn(Guid playerId)
    {
        TryDisplay(new InteractionEndTurnCommand(playerId));
    }

    public void InteractionChooseExactCardToGift(Guid playerId, BeanType cardType, bool reload)
    {
        TryDisplay(new InteractionChooseExactCardToGiftCommand(playerId, cardType, reload));
    }
    public void InteractionChooseExactCardToGift(Guid playerId, BeanType cardType)
    {
        TryDisplay(new InteractionChooseExactCardToGiftCommand(playerId, cardType, false));
    }

    /// <summary>
    /// The request wrappers queue the player's own move through TryRequest. Their argument lists
    /// match the listener messages that come back for other clients' games.
    /// </summary>
    public void RequestPlaceHandPlant(Guid playerId, int index)
    {
        TryRequest(new RequestPlaceHandPlantCommand(playerId, index));
    }
    public void RequestCompleteInteger(Guid playerId, int integer)
    {
        TryRequest(new RequestCompleteIntegerCommand(playerId, integer));
    }

    public void RequestCompleteInteger2(Guid playerId, int integer, int integer2)
    {
        TryRequest(new RequestCompleteInteger2Command(playerId, integer, integer2));
    }

    public void RequestCompleteBoolean(Guid playerId, bool boolean)
    {
        TryRequest(new RequestCompleteBooleanCommand(playerId, boolean));
    }

    public void RequestCompleteIntegerBoolean(Guid playerId, int integer, bool boolean)
    {
        TryRequest(new RequestCompleteIntegerBooleanCommand(playerId, integer, boolean));
    }

    /// <summary>
    /// RequestEndTurn and DisplayRequestEndTurn have no listener in RegisterListeners.
    /// </summary>
    public void RequestEndTurn(Guid playerId)
    {
        TryRequest(new RequestEndTurnCommand(playerId));
    }

    public void RequestEvaluateField(Guid playerId, int fieldIndex)
    {
        TryRequest(new RequestEvaluateFieldCommand(playerId, fieldIndex));
    }
    #region RequestMessages
    /// <summary>
    /// When priority is true the command is queued as a display; otherwise it goes through the
    /// interaction channel. The listeners pass args.Priority, and direct callers that omit it get
    /// the interaction channel.
    /// </summary>
    public void DisplayRequestPlaceHandPlant(Guid playerId, int index, bool priority = false)
    {
        if(priority) TryDisplay(new DisplayRequestPlaceHandPlantCommand(playerId, index));
        else TryInteraction(new DisplayRequestPlaceHandPlantCommand(playerId, index));
    }

    public void DisplayRequestEvaluateField(Guid playerId, int fieldIndex, bool priority = false)
    {
        if (priority) TryDisplay(new DisplayRequestEvaluateFieldCommand(playerId, fieldIndex));
        else TryInteraction(new DisplayRequestEvaluateFieldCommand(playerId, fieldIndex));
    }

    public void DisplayRequestCompleteInteger(Guid playerId, int integer, bool priority = false)
    {
        if (priority) TryDisplay(new DisplayRequestCompleteIntegerCommand(playerId, integer));
        else TryInteraction(new DisplayRequestCompleteIntegerCommand(playerId, integer));
    }

    /// <summary>
    /// Both integers keep their order from the incoming message into the command.
    /// </summary>
    public void DisplayRequestCompleteInteger2(Guid playerId, int integer, int integer2, bool priority = false)
    {
        if (priority) TryDisplay(new DisplayRequestCompleteInteger2Command(playerId, integer, integer2));
        else TryInteraction(new DisplayRequestCompleteInteger2Command(playerId, integer, integer2));
    }

    public void DisplayRequestCompleteBoolean(Guid playerId, bool boolean, bool priority = false)
    {
        if (priority) TryDisplay(new DisplayRequestCompleteBooleanCommand(playerId, boolean));
        else TryInteraction(new DisplayRequestCompleteBooleanCommand(playerId, boolean));
    }

    public void DisplayRequestCompleteIntegerBoolean(Guid playerId, int integer, bool boolean, bool priority = false)
    {
        if (priority) TryDisplay(new DisplayRequestCompleteIntegerBooleanCommand(playerId, integer, boolean));
        else TryInteraction(new DisplayRequestCompleteIntegerBooleanCommand(playerId, integer, boolean));
    }
    #endregion

    /// <summary>
    /// Forwards six values: the acting player, the index and card of the bonus being completed, and
    /// the owner, field index and card position of the field it targets, which can belong to
    /// another player.
    /// </summary>
    public void DisplayBohnusCardCompleted(Guid playerId, int bohnuscardIndex,
        BohnusCard bohnuscard, Guid fieldPlayerId, int fieldindex, int cardonfieldindex)
    {
        TryDisplay(new DisplayBohnusCardCompletedCommand(playerId, bohnuscardIndex,
            bohnuscard, fieldPlayerId, fieldindex, cardonfieldindex));
    }

    public void DisplayBluff(Guid playerId)
    {
        TryDisplay(new DisplayBluffCommand(playerId));
    }

    /// <summary>
    /// fromHand and cardIndex are forwarded as given; no check is made here that they agree with
    /// each other.
    /// </summary>
    public void DisplayGiftedExactCard(Guid playerID, BeanType cardType, bool fromHand, int cardIndex)
    {
        TryDisplay(new DisplayGiftedExactCardCommand(playerID, cardType, fromHand, cardIndex));
    }

    public void DisplayCardDiscarded(Guid playerId, BeanType cardType)
    {
        TryDisplay(new DisplayCardDiscardedCommand(playerId, cardType));
    }

    /// <summary>
    /// scoreorder is forwarded in the order the caller built it.
    /// </summary>
    public void DisplayVictory(List<Guid> scoreorder)
    {
        TryDisplay(new DisplayVictoryCommand(scoreorder));
    }

    public void DisplayPlayerTurn(Guid playerID)
    {
        TryDisplay(new DisplayPlayerTurnCommand(playerID));
    }
}

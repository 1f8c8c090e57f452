using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.BDD.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu: its main panel (new games: against the AI, or two players on one device) and the
/// list of running games. The game's own menu adds its setup, the data a new game carries and
/// the analytics of a started game.
/// </summary>
public abstract class MenuScreenManagerBase<TGame, TPlayer, TStats> : zfMonoBehaviourSingleton<MenuScreenManagerBase<TGame, TPlayer, TStats>>
    where TGame : IBaseGameBase
{
    public GameObject MainPanel;
    public GameObject RunningPanel;
    public Text RunningGamesList;
    public Transform OnlineGamesList;
    public Transform ReplaysList;
    public GameObject EntryPrefab;
    public int TurnTimeMinutes = 60;
    public string AIName = "AI";
    public string SecondPlayerName = "Player 2";

    protected abstract void AdditionalSetup();

    protected abstract IAdditionalGameData CreateAdditionalGameData(bool stripped);

    protected abstract void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType);

    /// <summary>
    /// The menu is up (after the intro or a game): the main panel, or with false the caller goes
    /// on to another panel.
    /// </summary>
    public void FullyLoaded(bool showMain)
    {
        zfMonoBehaviourSingleton<TopPanelManager>.Instance.ChangeState(GameState.InMenu);
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Theme");
        AdditionalSetup();
        var tutorialMenu = zfMonoBehaviourSingleton<TutorialMenuManager>.Instance;
        if (tutorialMenu != null)
        {
            tutorialMenu.Init();
        }
        if (showMain)
        {
            ShowPanel(true);
        }
    }

    public void PlayClicked()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        ShowPanel(true);
    }

    public void RunningClicked()
    {
        ShowPanel(false);
    }

    /// <summary>
    /// A game changed while the menu is open: its entry in the running games is shown anew. An
    /// entry is a button under the list that opens its game, labelled with the players, whether
    /// the game runs or ended and when it started.
    /// </summary>
    public void UpdateGame(Guid gameId)
    {
        ClearEntries(RunningGamesList.transform);
        foreach (var game in GameHolderBase<TGame, TPlayer, TStats>.Instance.Games.Values)
        {
            var bddGame = (Game)(object)game.Data;
            TGame data = game.Data;
            AddEntry(RunningGamesList.transform, "Game", string.Join(" vs ", bddGame.PlayerGuidsSorted.Select(id => bddGame.Players[id].Name).ToArray())
                + (game.Data.MetaGameInfos.GameEnded ? ", ended" : ", running")
                + ", started " + game.Data.MetaGameInfos.GameStartDate.ToLocalTime().ToString("yyyy-MM-dd HH:mm"), () => ReloadGame(data));
        }
    }

    /// <summary>
    /// Shows a held game again.
    /// </summary>
    public void ReloadGame(TGame game)
    {
        GameData<TGame, TPlayer, TStats> data;
        bool isLocal = GameHolderBase<TGame, TPlayer, TStats>.Instance.Games.TryGetValue(game.Id, out data) && data.IsLocal;
        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
        {
            HidePanels();
            zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayReloadGame((Game)(object)game, isLocal);
        });
    }

    /// <summary>
    /// A game on this device against the AI.
    /// </summary>
    public void LocalGameClicked()
    {
        StartLocalGame(GameType.BDD, AIName, true);
    }

    /// <summary>
    /// A game of two players taking turns on this device.
    /// </summary>
    public void SameDeviceGameClicked()
    {
        StartLocalGame(GameType.TWOPLAYERSAMEDEVICE, SecondPlayerName, false);
    }

    private void StartLocalGame(GameType gameType, string opponentName, bool againstAI)
    {
        var account = zfMonoBehaviourSingleton<AccountInformationHolder>.Instance;
        var opponent = new PlayerIdNamePic { Id = Guid.NewGuid(), Name = opponentName, ImageUrl = string.Empty };
        var players = new List<PlayerIdNamePic>
        {
            new PlayerIdNamePic { Id = account.Id, Name = account.Name, ImageUrl = account.ImageUrl },
            opponent
        };
        Guid[] aiPlayers = againstAI ? new[] { opponent.Id } : new Guid[0];
        Guid[] localPlayers = againstAI ? new[] { account.Id } : new[] { account.Id, opponent.Id };
        IAdditionalGameData addData = CreateAdditionalGameData(false);
        LocalOrCustomGameStartedAnalytics(addData, gameType);
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
        {
            HidePanels();
            zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayStartGame(true, gameType, aiPlayers, players, localPlayers,
                Guid.NewGuid(), TurnTimeMinutes, addData);
        });
    }

    // The game screen takes the menu's place.
    private void HidePanels()
    {
        MainPanel.SetActive(false);
        RunningPanel.SetActive(false);
    }

    private void ShowPanel(bool main)
    {
        MainPanel.SetActive(main);
        RunningPanel.SetActive(!main);
        if (!main)
        {
            UpdateGame(Guid.Empty);
            ShowOnlineGames();
        }
    }

    /// <summary>
    /// The account's online games and kept replays on the server, one entry each: a game is
    /// loaded from the server, a replay is played.
    /// </summary>
    private void ShowOnlineGames()
    {
        MessageManager.GameHub.AccountGames().Done(games =>
        {
            ClearEntries(OnlineGamesList);
            foreach (var game in games)
            {
                Guid id = game.Id;
                AddEntry(OnlineGamesList, "Game", id + (game.MetaGameInfos.GameEnded ? " ended" : " running"), () =>
                    MessageManager.GameHub.Game(new GameSignal { GameId = id }).Done(reply => ReloadGame((TGame)(object)reply.Game)));
            }
        });
        Assets._GarvoVoLibs.Net.Net.Social.Replays().Done(replays =>
        {
            ClearEntries(ReplaysList);
            foreach (var replay in replays)
            {
                AddEntry(ReplaysList, "Replay", replay.GameId.ToString(), () =>
                    zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
                    {
                        HidePanels();
                        zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayReplayGame(replay);
                    }));
            }
        });
    }

    private void ClearEntries(Transform list)
    {
        var entries = new List<GameObject>();
        foreach (Transform entry in list)
        {
            entries.Add(entry.gameObject);
        }
        foreach (var entry in entries)
        {
            Destroy(entry);
        }
    }

    private void AddEntry(Transform list, string name, string text, UnityEngine.Events.UnityAction open)
    {
        GameObject entry = Instantiate(EntryPrefab);
        entry.name = name;
        entry.transform.SetParent(list, false);
        entry.GetComponent<Text>().text = text;
        entry.GetComponent<Button>().onClick.AddListener(open);
    }
}

/// <summary>
/// The intro: after IntroSeconds (or SkipAll) it hands over to the menu, then runs
/// AfterStartAction once. acceptcontinue is true from then on.
/// </summary>
public class IntroManagerBase<TGame, TPlayer, TStats> : zfMonoBehaviourSingleton<IntroManagerBase<TGame, TPlayer, TStats>>
    where TGame : IBaseGameBase
{
    public bool acceptcontinue;
    public float IntroSeconds = 3f;

    public Action AfterStartAction { get; set; }

    private bool skipping;

    void Start()
    {
        Run.After(IntroSeconds, SkipAll);
    }

    public void SkipAll()
    {
        if (skipping)
        {
            return;
        }
        skipping = true;
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToMenu", () =>
        {
            acceptcontinue = true;
            MenuScreenManagerBase<TGame, TPlayer, TStats>.Instance.FullyLoaded(true);
            Action after = AfterStartAction;
            AfterStartAction = null;
            if (after != null)
            {
                after();
            }
        });
    }
}

/// <summary>
/// Online play (matchmaking and invitations) of the game; matchmaking is the matchmaking panel's
/// (MatchmakingSelectManager), so there is nothing for it to hold.
/// </summary>
public class OnlinePlayManagerBase<TGame, TPlayer, TStats> : zfMonoBehaviourSingleton<OnlinePlayManagerBase<TGame, TPlayer, TStats>>
{
}

/// <summary>
/// In a game, tells how many other games wait for a move of this device's players.
/// </summary>
public class GoToNextGameManager : zfMonoBehaviourSingleton<GoToNextGameManager>
{
    public GameObject Button;
    public Text Count;

    public void UpdateData()
    {
        var holder = GameHolder.Instance;
        // Only a game on screen has other games beside it.
        int waiting = holder.CurrentGameGuid == Guid.Empty ? 0 : holder.Games.Values.Count(WaitsHere);
        Count.text = waiting.ToString();
        Button.SetActive(waiting > 0);
    }

    void Update()
    {
        UpdateData();
    }

    // Another game than the one on screen, still running, that waits for a player of this device.
    private static bool WaitsHere(GameData<Game, Player, Statistics> game)
    {
        return game.Data.Id != GameHolder.Instance.CurrentGameGuid && !game.Data.MetaGameInfos.GameEnded
            && game.LocalPlayers.Contains(game.Data.CurrentPlayer);
    }

    /// <summary>
    /// Opens the next game that waits for a move here: a local game as it is held, an online game
    /// from the server.
    /// </summary>
    public void NextClicked()
    {
        var next = GameHolder.Instance.Games.Values.First(WaitsHere);
        if (next.IsLocal)
        {
            MenuScreenManagerBase<Game, Player, Statistics>.Instance.ReloadGame(next.Data);
        }
        else
        {
            zfMonoBehaviourSingleton<MessageManager>.Instance.RequestChangeGame(next.Data.Id);
        }
    }
}

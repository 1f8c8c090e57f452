using System;
using System.Collections.Generic;
using ChaosLogic.Util;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The top bar's states.
/// </summary>
public enum GameState
{
    InGame,
    GameEnded,
    Calculation,
    Skip,
    InMenu
}

/// <summary>
/// The top bar: its state, the timer text (refreshed every frame by UpdateData), the button that
/// claims a win when the opponent ran out of time, and the back button.
/// </summary>
public class TopPanelManager : zfMonoBehaviourSingleton<TopPanelManager>
{
    public Text timer;
    public GameObject VictoryButton;

    public GameState State { get; private set; } = GameState.InMenu;

    public void ChangeState(GameState state)
    {
        State = state;
        SetVictoryState(false);
        // The menu shows no game's turn time.
        if (state == GameState.InMenu)
        {
            timer.text = string.Empty;
        }
    }

    protected void SetVictoryState(bool canClaim)
    {
        VictoryButton.SetActive(canClaim);
    }

    /// <summary>
    /// The tutorial shows its progress ("3/34") in the timer's place.
    /// </summary>
    public void SetTutorialState(string progress)
    {
        ChangeState(GameState.Skip);
        timer.text = progress;
    }

    protected virtual void UpdateData()
    {
    }

    protected virtual void DoVictory()
    {
    }

    protected virtual void BackPressed()
    {
    }

    public virtual void MatchMakerClicked()
    {
    }

    public void VictoryClicked()
    {
        DoVictory();
    }

    public void BackClicked()
    {
        BackPressed();
    }

    void Update()
    {
        UpdateData();
    }
}

/// <summary>
/// A question with a yes and a no button; each runs its action and closes the panel.
/// </summary>
public class YesNoActionPanelManager : zfMonoBehaviourSingleton<YesNoActionPanelManager>
{
    public GameObject Panel;
    public Text Text;
    public GameObject YesButton;
    public GameObject NoButton;

    private Action onYes;
    private Action onNo;
    private bool keepOpenOnYes;
    private bool keepOpenOnNo;

    public void Init(string text, Action onYes, Action onNo, bool yesOnly = false, bool noOnly = false,
        bool keepOpenOnYes = false, bool keepOpenOnNo = false)
    {
        Text.text = text;
        this.onYes = onYes;
        this.onNo = onNo;
        this.keepOpenOnYes = keepOpenOnYes;
        this.keepOpenOnNo = keepOpenOnNo;
        YesButton.SetActive(!noOnly);
        NoButton.SetActive(!yesOnly);
        Panel.SetActive(true);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }

    public void YesClicked()
    {
        if (!keepOpenOnYes) Hide();
        if (onYes != null) onYes();
    }

    public void NoClicked()
    {
        if (!keepOpenOnNo) Hide();
        if (onNo != null) onNo();
    }
}

/// <summary>
/// Blocks the screen with a text while something loads; with a cancel text it offers a cancel
/// button that runs onCancel.
/// </summary>
public class LoadingBlockerManager : zfMonoBehaviourSingleton<LoadingBlockerManager>
{
    public GameObject Panel;
    public Text Text;
    public GameObject CancelButton;
    public Text CancelText;

    private Action onCancel;

    public void ShowBlock(string text, string cancelText = null, Action onCancel = null)
    {
        Text.text = text;
        this.onCancel = onCancel;
        CancelButton.SetActive(cancelText != null);
        CancelText.text = cancelText ?? string.Empty;
        Panel.SetActive(true);
    }

    public void HideBlock()
    {
        Panel.SetActive(false);
    }

    public void CancelClicked()
    {
        if (onCancel != null) onCancel();
    }
}

/// <summary>
/// A player's profile card: name and picture, shown for the player clicked.
/// </summary>
public class SmallProfileManager : zfMonoBehaviourSingleton<SmallProfileManager>
{
    public Text Name;
    public RawImage Avatar;
    public Guid PlayerId;
    public bool IsAI;
    public bool IsLocalGame;
    public bool IsOwnAccount;
    public bool InGame;
    public bool ShowFriendButton;

    public void Init(bool isAI, bool isLocalGame, Guid playerId, string name, string imageUrl, bool isOwnAccount,
        bool inGame, bool showFriendButton)
    {
        IsAI = isAI;
        IsLocalGame = isLocalGame;
        PlayerId = playerId;
        IsOwnAccount = isOwnAccount;
        InGame = inGame;
        ShowFriendButton = showFriendButton;
        Name.text = name;
        zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(imageUrl).Done(tuple => Avatar.texture = tuple.Item2);
    }
}

/// <summary>
/// The game's chat (network games only): the lines of the thread, and whether the panel is open.
/// </summary>
public class GameChatManager : zfMonoBehaviourSingleton<GameChatManager>
{
    public Text ChatText;
    public GameObject NewMessageMarker;
    public Guid GameId;
    public Guid LocalPlayerId;
    public string LocalPlayerName;
    public int LocalPlayerPosition;

    private readonly List<string> lines = new List<string>();
    private bool shown;

    public bool Shown
    {
        set
        {
            shown = value;
            if (shown) HideAnims();
        }
    }

    public void Setup(string localPlayerName, Guid gameId, int localPlayerPosition, bool enabled, Guid localPlayerId)
    {
        LocalPlayerName = localPlayerName;
        GameId = gameId;
        LocalPlayerPosition = localPlayerPosition;
        LocalPlayerId = localPlayerId;
        ChatText.enabled = enabled;
    }

    public void Clear()
    {
        lines.Clear();
        ChatText.text = string.Empty;
    }

    public void AddChat(string message, int senderPosition, string senderName, bool isNew)
    {
        lines.Add(senderName + ": " + message);
        ChatText.text = string.Join("\n", lines.ToArray());
        NewMessageMarker.SetActive(isNew && !shown);
    }

    public void HideAnims()
    {
        NewMessageMarker.SetActive(false);
    }
}

/// <summary>
/// The profile pictures by url. Pictures are not downloaded: each url gets a blank placeholder.
/// </summary>
public class ProfilePicsRepo : zfMonoBehaviourSingleton<ProfilePicsRepo>
{
    private readonly Dictionary<string, Texture2D> pictures = new Dictionary<string, Texture2D>();

    public Promise<zfTuple<string, Texture2D>, Exception> GetProfilePic(string url)
    {
        var def = new Deferred<zfTuple<string, Texture2D>, Exception>();
        Texture2D picture;
        if (!pictures.TryGetValue(url ?? string.Empty, out picture))
        {
            picture = new Texture2D(128, 128);
            pictures[url ?? string.Empty] = picture;
        }
        def.Resolve(new zfTuple<string, Texture2D>(url, picture));
        return def.Promise();
    }
}

/// <summary>
/// Asks a grown-up's question before it runs onPassed: the sum of two numbers, typed into Field and
/// given with OkClicked.
/// </summary>
public class ParentalLockManager : zfMonoBehaviourSingleton<ParentalLockManager>
{
    public GameObject Panel;
    public Text Question;
    public InputField Field;

    private Action onPassed;
    private int answer;

    public void Init(Action onPassed)
    {
        this.onPassed = onPassed;
        int a = 11 + (int)(UnityEngine.Random.value * 29);
        int b = 11 + (int)(UnityEngine.Random.value * 29);
        answer = a + b;
        Question.text = a + " + " + b + " = ?";
        Field.text = string.Empty;
        Panel.SetActive(true);
    }

    public void OkClicked()
    {
        int given;
        Answer(int.TryParse(Field.text, out given) ? given : -1);
    }

    public void Answer(int given)
    {
        Panel.SetActive(false);
        if (given == answer && onPassed != null) onPassed();
    }
}

/// <summary>
/// The panel that picks the kind of online game to look for.
/// </summary>
public class MatchmakingSelectManager : zfMonoBehaviourSingleton<MatchmakingSelectManager>
{
    public GameObject Panel;
    public bool Ranked;

    public void Init(bool ranked)
    {
        Ranked = ranked;
        Panel.SetActive(true);
    }

    /// <summary>
    /// Looks for a game: the server pairs this account with another player, and the game it
    /// started opens.
    /// </summary>
    public void SearchClicked()
    {
        Panel.SetActive(false);
        MessageManager.GameHub.FindGame().Done(reply =>
            zfMonoBehaviourSingleton<MenuScreenManagerBase<garvoVo.Logic.BDD.Model.Game, garvoVo.Logic.BDD.Model.Player, garvoVo.Logic.BDD.Model.Statistics>>.Instance.ReloadGame(reply.Game));
    }
}

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// The layer that cards and coins are moved on while they fly across the screen.
    /// </summary>
    public class MovementLayerManager : zfMonoBehaviourSingleton<MovementLayerManager>
    {
    }
}

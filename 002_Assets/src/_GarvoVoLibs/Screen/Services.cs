using System;
using System.Collections.Generic;
using _GarvoVoLibs;
using Assets.Scripts.Bridges;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.BDD.Messages.Messages;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;
using UnityEngine;

/// <summary>
/// The game's tunable values.
/// </summary>
public class ParameterHolder : zfMonoBehaviourSingleton<ParameterHolder>
{
    public float GUIMovementDuration = 0.5f;
    public float DragTriggerDist = 10f;
    public bool UseParentalLock = true;
    public bool ParentalLockOn = true;
}

public class GameParameters : ParameterHolder
{
}

/// <summary>
/// What the client asks to hear. Sound is the engine's part: nothing is played here; the manager
/// keeps what is asked for (the music's state and the last clip).
/// </summary>
public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    public bool GameMusicPlaying;
    public float MusicVolume = 1f;
    public string LastClip;

    public void Play(string clip)
    {
        LastClip = clip;
    }

    public void Stop(string clip)
    {
        if (LastClip == clip) LastClip = null;
    }

    public void StopAllSounds()
    {
        LastClip = null;
    }

    public void StartPlayingGameMusic()
    {
        GameMusicPlaying = true;
    }

    public void StopPlayingGameMusic()
    {
        GameMusicPlaying = false;
    }

    public void FadeMusicToVolume(float volume)
    {
        MusicVolume = volume;
    }
}

/// <summary>
/// This device's identity on the maker's server and the game prefix it plays under.
/// </summary>
public class garvoVoIdentityManager
{
    public static readonly garvoVoIdentityManager Instance = new garvoVoIdentityManager();

    public Guid garvoVoId = Guid.NewGuid();

    public string GamePrefix { get; private set; }

    public void SetGamePrefix(string prefix)
    {
        GamePrefix = prefix;
    }
}

/// <summary>
/// The signed-in account: its id is the identity's, its name and picture are shown in games.
/// </summary>
public class AccountInformationHolder : zfMonoBehaviourSingleton<AccountInformationHolder>
{
    public string Name = "Player";
    public string ImageUrl = "";

    public Guid Id
    {
        get { return garvoVoIdentityManager.Instance.garvoVoId; }
    }
}

/// <summary>
/// The server's clock; the server stand-in keeps UTC, so it is this device's UTC.
/// </summary>
public class ServerTimeHolder
{
    public static readonly ServerTimeHolder Instance = new ServerTimeHolder();

    public DateTime Time
    {
        get { return DateTime.UtcNow; }
    }
}

/// <summary>
/// Achievements earned during a game are queued and unlocked when the game is left.
/// </summary>
public class AchievementsManager : zfMonoBehaviourSingleton<AchievementsManager>
{
    public readonly List<string> Queued = new List<string>();
    public readonly List<string> Unlocked = new List<string>();

    public void UnlockQueuedAchievements(bool showPopups, bool save)
    {
        Unlocked.AddRange(Queued);
        Queued.Clear();
    }
}

/// <summary>
/// Plays a replay's recorded moves into the game on screen, one every StepSeconds once the
/// message manager is idle (a coroutine: the moves are played on the clock); Pause stops it.
/// </summary>
public class ReplayManager : zfMonoBehaviourSingleton<ReplayManager>
{
    public float StepSeconds = 1f;
    public GameObject Controls;

    private readonly Queue<garvoVoMessageBase> moves = new Queue<garvoVoMessageBase>();
    private Guid gameId;
    private bool paused = true;

    public void Play(Guid replayGameId, IEnumerable<garvoVoMessageBase> messages)
    {
        gameId = replayGameId;
        moves.Clear();
        foreach (var message in messages ?? new garvoVoMessageBase[0])
        {
            moves.Enqueue(message);
        }
        paused = false;
        StartCoroutine(Steps());
    }

    public void Pause()
    {
        paused = true;
    }

    public void ToggleControls(bool shown)
    {
        Controls.SetActive(shown);
    }

    private System.Collections.IEnumerator Steps()
    {
        var holder = GameHolder.Instance;
        while (moves.Count > 0)
        {
            yield return new WaitForSeconds(StepSeconds);
            while (zfMonoBehaviourSingleton<MessageManager>.Instance.Busy)
            {
                yield return null;
            }
            if (paused || holder.CurrentGameGuid != gameId)
            {
                yield break;
            }
            Step(holder, moves.Dequeue());
        }
    }

    private void Step(GameHolderBase<garvoVo.Logic.BDD.Model.Game, garvoVo.Logic.BDD.Model.Player, garvoVo.Logic.BDD.Model.Statistics> holder, garvoVoMessageBase move)
    {
        var endTurn = move as RequestEndTurnMessage;
        var notifiedEndTurn = move as NotifyEndTurnMessage;
        if (endTurn != null || notifiedEndTurn != null)
        {
            GameControllerBridge.RequestEndTurn(holder.Games[gameId].Data, endTurn != null ? endTurn.PlayerId : notifiedEndTurn.PlayerId);
        }
        else
        {
            zfMonoBehaviourSingleton<LPManager>.Instance.Dispatch(move, true);
        }
    }
}

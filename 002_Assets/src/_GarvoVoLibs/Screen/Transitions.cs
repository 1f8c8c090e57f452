using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a panel's named transitions: "Exit" hides it; the others ("Enter...", and "Discard", the
/// gifts panel opened wider for its discard slot) show it. The panel's CanvasGroup (if it has one)
/// fades over Duration on the engine clock; onComplete is called when the transition is over.
/// </summary>
public class zfUGUITweener : MonoBehaviour
{
    public float Duration = 0.3f;

    /// <summary>
    /// The last transition started; the panel is shown unless it is an exit.
    /// </summary>
    public string CurrentTransition = "";

    /// <summary>
    /// A part of the panel that one of its transitions brings in and the others take out (the gifts
    /// panel's discard slot, in while it is "Discard").
    /// </summary>
    [Serializable]
    public class Part
    {
        public string Transition;
        public GameObject Target;
    }

    public Part[] Parts = new Part[0];

    public bool Shown
    {
        get { return !CurrentTransition.StartsWith("Exit"); }
    }

    public void StartTransition(string name, Action onComplete = null)
    {
        CurrentTransition = name;
        foreach (var part in Parts)
        {
            part.Target.SetActive(part.Transition == name);
        }
        var group = GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.interactable = Shown;
            group.blocksRaycasts = Shown;
            Go.to(group, Duration, new GoTweenConfig().floatProp("alpha", Shown ? 1f : 0f).onComplete(t =>
            {
                if (onComplete != null) onComplete();
            }));
        }
        else if (onComplete != null)
        {
            Run.After(Duration, onComplete);
        }
    }
}

/// <summary>
/// The screen-wide transitions (to the loading screen, into the game, back to the menu...):
/// they play one after another, each for Duration on the engine clock, and call back when done.
/// A transition brings the screens the scene names for it into view or out of it (ScreenChanges).
/// </summary>
public class zfTransitionQueueManager : zfMonoBehaviourSingleton<zfTransitionQueueManager>
{
    public float Duration = 0.3f;

    /// <summary>
    /// A screen that a transition shows (Shown) or hides when it is over.
    /// </summary>
    [Serializable]
    public class ScreenChange
    {
        public string Transition;
        public CanvasGroup Screen;
        public bool Shown;
    }

    public ScreenChange[] ScreenChanges = new ScreenChange[0];

    /// <summary>
    /// The transition playing or played last.
    /// </summary>
    public string CurrentTransition = "";

    private readonly Queue<KeyValuePair<string, Action>> queue = new Queue<KeyValuePair<string, Action>>();
    private bool playing;

    public void Play(string transition)
    {
        Play(transition, null);
    }

    public void Play(string transition, Action onDone)
    {
        queue.Enqueue(new KeyValuePair<string, Action>(transition, onDone));
        if (!playing)
        {
            PlayNext();
        }
    }

    private void PlayNext()
    {
        if (queue.Count == 0)
        {
            playing = false;
            return;
        }
        playing = true;
        var next = queue.Dequeue();
        CurrentTransition = next.Key;
        Run.After(Duration, () =>
        {
            try
            {
                foreach (var change in ScreenChanges)
                {
                    if (change.Transition != next.Key) continue;
                    change.Screen.alpha = change.Shown ? 1f : 0f;
                    change.Screen.blocksRaycasts = change.Shown;
                }
                if (next.Value != null) next.Value();
            }
            finally
            {
                PlayNext();
            }
        });
    }
}

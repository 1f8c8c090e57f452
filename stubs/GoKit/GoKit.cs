// Stand-in for the GoKit tween library (global Go, GoTweenConfig, GoEaseType, AbstractGoTween, GoTween): a tween
// moves the named properties of its target from their values when it starts (after its delay) to the end
// values over its duration, on the EngineLoop clock, then calls back. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The stub has four ease types, computed in GoTween.Ease; GoKit itself offers many more curves,
/// such as sine, quad, elastic and bounce.
/// </summary>
public enum GoEaseType
{
    Linear,
    ExpoIn,
    ExpoOut,
    // Out to the end value and back: a punch ends where it started.
    Punch
}

public static class Go
{
    private static readonly List<GoTween> tweens = new List<GoTween>();

    static Go()
    {
        EngineLoop.UpdateHooks += Step;
        EngineLoop.Resetting += tweens.Clear;
        EngineLoop.PendingHooks += () => tweens.Count > 0;
    }

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        tweens.Add(tween);
        return tween;
    }

    private static void Step()
    {
        foreach (GoTween tween in tweens.ToArray())
        {
            if (tween.Update())
            {
                tweens.Remove(tween);
            }
        }
    }
}

public class GoTweenConfig
{
    internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
    internal float delay;
    internal GoEaseType easeType = GoEaseType.Linear;
    internal Action<AbstractGoTween> completeHandler;
    internal Action<AbstractGoTween> iterationStartHandler;

    public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue)
    {
        return Add(propertyName, endValue, false);
    }

    public GoTweenConfig floatProp(string propertyName, float endValue)
    {
        return Add(propertyName, endValue, false);
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue)
    {
        return Add(propertyName, endValue, false);
    }

    public GoTweenConfig position(Vector3 endValue)
    {
        return Add("position", endValue, false);
    }

    public GoTweenConfig localEulerAngles(Vector3 endValue)
    {
        return Add("localEulerAngles", endValue, false);
    }

    public GoTweenConfig eulerAngles(Vector3 endValue)
    {
        return Add("eulerAngles", endValue, false);
    }

    // Uniform localScale; relative adds endValue to the scale the tween starts from.
    public GoTweenConfig scale(float endValue, bool isRelative = false)
    {
        return Add("localScale", new Vector3(endValue, endValue, endValue), isRelative);
    }

    public GoTweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        completeHandler = onComplete;
        return this;
    }

    // Called when the tween starts moving, after its delay.
    public GoTweenConfig onIterationStart(Action<AbstractGoTween> onIterationStart)
    {
        iterationStartHandler = onIterationStart;
        return this;
    }

    private GoTweenConfig Add(string propertyName, object endValue, bool isRelative)
    {
        properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
        return this;
    }
}

/// <summary>
/// Empty in this stub, so the tween passed to an onComplete or onIterationStart handler has nothing
/// to call; in GoKit the abstract tween carries its state and controls such as play, pause and
/// complete.
/// </summary>
public abstract class AbstractGoTween
{
}

public class GoTween : AbstractGoTween
{
    private readonly object target;
    private readonly float duration;
    private readonly GoTweenConfig config;
    private readonly int createdFrame;
    private readonly float createdTime;
    private bool started;

    internal GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
        createdFrame = EngineLoop.frameCount;
        createdTime = Time.time;
    }

    // One frame of the tween; true once it has finished (or its target is gone).
    internal bool Update()
    {
        if (EngineLoop.frameCount <= createdFrame)
        {
            return false;
        }
        var unityTarget = target as UnityEngine.Object;
        if (target == null || ((object)unityTarget != null && unityTarget == null))
        {
            return true;
        }
        float startTime = createdTime + config.delay;
        if (Time.time < startTime)
        {
            return false;
        }
        if (!started)
        {
            started = true;
            foreach (GoTweenProperty property in config.properties)
            {
                property.Prepare(target);
            }
            Call(config.iterationStartHandler);
        }
        float t = Time.time >= startTime + duration ? 1f : (Time.time - startTime) / duration;
        float eased = Ease(config.easeType, t);
        foreach (GoTweenProperty property in config.properties)
        {
            property.Apply(target, eased);
        }
        if (t < 1f)
        {
            return false;
        }
        Call(config.completeHandler);
        return true;
    }

    private void Call(Action<AbstractGoTween> handler)
    {
        if (handler != null)
        {
            EngineLoop.Guard(() => handler(this));
        }
    }

    private static float Ease(GoEaseType easeType, float t)
    {
        switch (easeType)
        {
            case GoEaseType.ExpoIn:
                return t <= 0f ? 0f : (t >= 1f ? 1f : (float)Math.Pow(2.0, 10.0 * (t - 1.0)));
            case GoEaseType.ExpoOut:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
            case GoEaseType.Punch:
                return t >= 1f ? 0f : (float)Math.Sin(Math.PI * t);
            default:
                return t;
        }
    }
}

// One tweened property, found by name on the target's runtime type.
internal sealed class GoTweenProperty
{
    private readonly string name;
    private readonly object endValue;
    private readonly bool isRelative;
    private PropertyInfo property;
    private FieldInfo field;
    private object start;
    private object end;

    internal GoTweenProperty(string name, object endValue, bool isRelative)
    {
        this.name = name;
        this.endValue = endValue;
        this.isRelative = isRelative;
    }

    internal void Prepare(object target)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        property = target.GetType().GetProperty(name, flags);
        field = property == null ? target.GetType().GetField(name, flags) : null;
        if ((property == null || !property.CanWrite) && field == null)
        {
            property = null;
            UnityEngine.Debug.LogError("GoKit: " + target.GetType().Name + " has no property " + name);
            return;
        }
        start = property != null ? property.GetValue(target, null) : field.GetValue(target);
        end = isRelative ? Lerp(start, endValue, 1f, true) : endValue;
    }

    internal void Apply(object target, float t)
    {
        if (property == null && field == null)
        {
            return;
        }
        object value = Lerp(start, end, t, false);
        if (property != null)
        {
            property.SetValue(target, value, null);
        }
        else
        {
            field.SetValue(target, value);
        }
    }

    // Component-wise a + (b - a) * t; with add, a + b * t.
    private static object Lerp(object a, object b, float t, bool add)
    {
        if (a is float)
        {
            float fa = (float)a, fb = (float)b;
            return fa + (add ? fb : fb - fa) * t;
        }
        if (a is Vector2)
        {
            Vector2 va = (Vector2)a, vb = (Vector2)b;
            return new Vector2((float)Lerp(va.x, vb.x, t, add), (float)Lerp(va.y, vb.y, t, add));
        }
        if (a is Vector3)
        {
            Vector3 va = (Vector3)a, vb = (Vector3)b;
            return new Vector3((float)Lerp(va.x, vb.x, t, add), (float)Lerp(va.y, vb.y, t, add),
                (float)Lerp(va.z, vb.z, t, add));
        }
        if (a is Color)
        {
            Color ca = (Color)a, cb = (Color)b;
            return new Color((float)Lerp(ca.r, cb.r, t, add), (float)Lerp(ca.g, cb.g, t, add),
                (float)Lerp(ca.b, cb.b, t, add), (float)Lerp(ca.a, cb.a, t, add));
        }
        return t >= 1f ? b : a;
    }
}

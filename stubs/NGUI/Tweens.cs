// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenColor, EventDelegate): a value moved from
// where it is to a target over a duration, frame by frame; at the end the tween switches itself off and runs its
// onFinished callbacks, which may start it again.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public void Execute() => callback();

    /// <summary>Appends the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var d = list.FirstOrDefault(e => e.callback == callback);
        if (d == null) list.Add(d = new EventDelegate(callback));
        return d;
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor;

    /// <summary>Sets the value at a point of the way, 0 the start and 1 the end.</summary>
    protected abstract void OnUpdate(float factor);

    /// <summary>The tween on go (added if missing), restarted from its current value over duration seconds.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.factor = 0;
        tween.enabled = true;
        if (duration <= 0)
        {
            tween.OnUpdate(1);
            tween.enabled = false;
        }
        return tween;
    }

    void Update()
    {
        factor += Time.deltaTime / duration;
        if (factor < 1)
        {
            OnUpdate(factor);
            return;
        }
        OnUpdate(1);
        enabled = false;
        foreach (var d in onFinished.ToList()) d.Execute();
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    Vector3 value
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float f) => value = from + (to - from) * f;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = tween.value;
        tween.to = pos;
        return Begin<TweenPosition>(go, duration);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float f) => transform.localScale = from + (to - from) * f;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.from = go.transform.localScale;
        tween.to = scale;
        return Begin<TweenScale>(go, duration);
    }
}

/// <summary>Tints the object's SpriteRenderer.</summary>
public class TweenColor : UITweener
{
    public Color from, to;

    protected override void OnUpdate(float f) => GetComponent<SpriteRenderer>().color = Color.Lerp(from, to, f);

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var tween = go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
        tween.from = go.GetComponent<SpriteRenderer>().color;
        tween.to = color;
        return Begin<TweenColor>(go, duration);
    }
}

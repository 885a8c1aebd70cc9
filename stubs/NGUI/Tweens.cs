// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenColor, EventDelegate): a value moved from
// where it is to a target
// over a duration, frame by frame, once or back and forth; a tween that ends its run switches itself off and runs its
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
    public enum Style { Once, PingPong }
    public enum Method { Linear, EaseIn, EaseInOut }

    public Style style = Style.Once;
    public Method method = Method.Linear;
    public float duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor, direction = 1;

    /// <summary>Sets the value at a point of the way, 0 the start and 1 the end.</summary>
    protected abstract void OnUpdate(float factor);

    /// <summary>The tween on go (added if missing), run again from the start over duration seconds; style and callbacks stay.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.factor = 0;
        tween.direction = 1;
        tween.enabled = true;
        return tween;
    }

    /// <summary>Leaves this callback alone in onFinished.</summary>
    public void SetOnFinished(EventDelegate.Callback call)
    {
        onFinished.Clear();
        onFinished.Add(new EventDelegate(call));
    }

    void Update()
    {
        factor += direction * (duration > 0 ? Time.deltaTime / duration : 1);
        bool ended = direction > 0 ? factor >= 1 : factor <= 0;
        if (ended && style == Style.PingPong) direction = -direction;
        OnUpdate(Ease(Mathf.Clamp01(factor)));
        if (!ended || style != Style.Once) return;
        enabled = false;
        foreach (var d in new List<EventDelegate>(onFinished)) d.Execute();
    }

    float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseIn: return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
            case Method.EaseInOut: return f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
        }
        return f;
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

    protected override void OnUpdate(float f) => value = Vector3.Lerp(from, to, f);

    /// <summary>Moves go from where it is to pos.</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var tween = Begin<TweenPosition>(go, duration);
        tween.from = tween.value;
        tween.to = pos;
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float f) => transform.localScale = Vector3.Lerp(from, to, f);

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }
}

/// <summary>Tints the object's SpriteRenderer.</summary>
public class TweenColor : UITweener
{
    public Color from, to;

    protected override void OnUpdate(float f) => GetComponent<SpriteRenderer>().color = Color.Lerp(from, to, f);

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var tween = Begin<TweenColor>(go, duration);
        tween.from = go.GetComponent<SpriteRenderer>().color;
        tween.to = color;
        return tween;
    }
}

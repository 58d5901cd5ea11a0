// Small working replacement of LeanTween: value, move, scale tweens with delays, eases, ping-pong loops and
// start/update/complete callbacks, run on unscaled time by the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeInBack, easeOutBack, easeOutElastic }

public class LTDescr
{
    internal enum Kind { Value, Color, Move, MoveLocal, MoveLocalX, MoveLocalY, Scale }
    internal Kind kind;
    internal GameObject target;
    internal Vector3 from, to;
    internal Color fromColor, toColor;
    internal float time, delay, elapsed;
    internal bool started, completeOnRepeat;
    /// <summary>
    /// legs counts one-way passes, and setLoopPingPong sets it to twice its loop count with a floor
    /// of one. So 0 loops gives one round trip here, where LeanTween reads 0 as looping without
    /// end.
    /// </summary>
    internal int legs = 1;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action<float> onUpdate;
    internal Action<Color> onColor;
    internal Action onStart, onComplete;

    public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
    public LTDescr setOnStart(Action a) { onStart = a; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
    /// <summary>
    /// This stub ignores the argument and changes nothing, unlike LeanTween, where it decides
    /// whether the tween also reaches the target's children.
    /// </summary>
    public LTDescr setRecursive(bool r) { return this; }
    /// <summary>There and back, loops times.</summary>
    public LTDescr setLoopPingPong(int loops) { legs = Math.Max(1, loops) * 2; return this; }
    public LTDescr setOnCompleteOnRepeat(bool r) { completeOnRepeat = r; return this; }

    static float Ease(LeanTweenType e, float t)
    {
        const float s = 1.70158f;
        switch (e)
        {
            case LeanTweenType.easeInBack: return t * t * ((s + 1) * t - s);
            case LeanTweenType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
            case LeanTweenType.easeOutElastic:
                if (t <= 0 || t >= 1) return t;
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
            default: return t;
        }
    }

    Vector3 Current()
    {
        var tr = target.transform;
        switch (kind)
        {
            case Kind.Move: return tr.position;
            case Kind.Scale: return tr.localScale;
            default: return tr.localPosition;
        }
    }

    void Apply(float t)
    {
        float e = Ease(ease, t);
        Vector3 v = from + (to - from) * e;
        var tr = target == null ? null : target.transform;
        switch (kind)
        {
            case Kind.Value: onUpdate?.Invoke(v.x); return;
            case Kind.Color: onColor?.Invoke(Color.Lerp(fromColor, toColor, e)); return;
            case Kind.Move: tr.position = v; break;
            case Kind.Scale: tr.localScale = v; break;
            case Kind.MoveLocal: tr.localPosition = v; break;
            case Kind.MoveLocalX: tr.localPosition = new Vector3(v.x, tr.localPosition.y, tr.localPosition.z); break;
            case Kind.MoveLocalY: tr.localPosition = new Vector3(tr.localPosition.x, v.y, tr.localPosition.z); break;
        }
        onUpdate?.Invoke(e);
    }

    /// <summary>Advances the tween; true when it has finished.</summary>
    internal bool Advance(float dt)
    {
        if (target is GameObject go && !go) return true;
        if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
        if (!started)
        {
            started = true;
            if (kind == Kind.MoveLocalX) from = new Vector3(Current().x, 0, 0);
            else if (kind == Kind.MoveLocalY) from = new Vector3(0, Current().y, 0);
            else if (kind != Kind.Value && kind != Kind.Color) from = Current();
            onStart?.Invoke();
        }
        elapsed += dt;
        if (elapsed < time) { Apply(elapsed / time); return false; }
        Apply(1f);
        legs--;
        if (legs <= 0) { onComplete?.Invoke(); return true; }
        (from, to) = (to, from);
        (fromColor, toColor) = (toColor, fromColor);
        elapsed = 0;
        if (completeOnRepeat) onComplete?.Invoke();
        return false;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(LTDescr d) { tweens.Add(d); return d; }

    public static LTDescr value(float from, float to, float time) { return value(null, from, to, time); }
    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        return Add(new LTDescr { kind = LTDescr.Kind.Value, target = go, from = new Vector3(from, 0, 0), to = new Vector3(to, 0, 0), time = time });
    }
    public static LTDescr value(GameObject go, Action<Color> callback, Color from, Color to, float time)
    {
        return Add(new LTDescr { kind = LTDescr.Kind.Color, target = go, onColor = callback, fromColor = from, toColor = to, time = time });
    }
    public static LTDescr move(GameObject go, Vector3 to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.Move, target = go, to = to, time = time }); }
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.MoveLocal, target = go, to = to, time = time }); }
    public static LTDescr moveLocalX(GameObject go, float to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.MoveLocalX, target = go, to = new Vector3(to, 0, 0), time = time }); }
    public static LTDescr moveLocalY(GameObject go, float to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.MoveLocalY, target = go, to = new Vector3(0, to, 0), time = time }); }
    public static LTDescr scale(GameObject go, Vector3 to, float time) { return Add(new LTDescr { kind = LTDescr.Kind.Scale, target = go, to = to, time = time }); }

    public static bool isTweening(GameObject go) { return tweens.Any(t => t.target == go); }
    public static void cancelAll() { tweens.Clear(); }

    internal static void Update(float dt)
    {
        foreach (var t in tweens.ToArray())
            if (tweens.Contains(t))
            {
                bool done;
                try { done = t.Advance(dt); }
                catch (Exception e) { done = true; Debug.LogException(e); }
                if (done) tweens.Remove(t);
            }
    }
}

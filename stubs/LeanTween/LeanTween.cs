// A small working replacement for the LeanTween library: move, scale, rotateAround, value tweens,
// delayed calls, eases, delays, repeats and callbacks, advanced each frame by the stand-in host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Only six of LeanTween's ease types exist in this stub, while the library's LeanTweenType has
/// many more, such as easeOutQuad and easeInOutSine.
/// </summary>
public enum LeanTweenType
{
    linear, easeInSine, easeInCubic, easeOutBack, easeInOutElastic, easeSpring
}

public class LTDescr
{
    internal GameObject target;
    internal float time, delay, passed;
    internal int loops = 1;
    internal bool ignoreTimeScale, started;
    internal LeanTweenType ease = LeanTweenType.linear;
    /// <summary>Takes the start values when the tween starts, after its delay.</summary>
    internal Action begin;
    /// <summary>Applies the eased ratio.</summary>
    internal Action<float> apply;
    internal Action onComplete;
    internal Delegate onUpdate;

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }
    public LTDescr setOnComplete(Action callback) { onComplete = callback; return this; }
    public LTDescr setOnUpdate(Action<float> callback) { onUpdate = callback; return this; }
    public LTDescr setOnUpdate(Action<Vector2> callback) { onUpdate = callback; return this; }
    public LTDescr setOnUpdate(Action<Vector3> callback) { onUpdate = callback; return this; }
    public LTDescr setOnUpdate(Action<Color> callback) { onUpdate = callback; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    /// <summary>Plays the tween that many times; -1 repeats it for ever.</summary>
    public LTDescr setRepeat(int repeat) { loops = repeat; return this; }
    /// <summary>Each repeat starts again from the start values.</summary>
    public LTDescr setLoopClamp() { return this; }

    internal float Eased(float t)
    {
        const float s = 1.70158f;
        switch (ease)
        {
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutBack: return 1f + (s + 1f) * Mathf.Pow(t - 1f, 3f) + s * Mathf.Pow(t - 1f, 2f);
            case LeanTweenType.easeSpring:
                return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
            case LeanTweenType.easeInOutElastic:
                if (t <= 0f || t >= 1f) return t;
                float c = 2f * Mathf.PI / 4.5f;
                return t < 0.5f
                    ? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * c)) / 2f
                    : Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * c) / 2f + 1f;
            default: return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
    {
        var d = new LTDescr { target = target, time = time, begin = begin, apply = apply };
        tweens.Add(d);
        return d;
    }

    static LTDescr Move(Transform t, Vector3 to, float time, bool local)
    {
        Vector3 from = Vector3.zero;
        return Add(t.gameObject, time, () => from = local ? t.localPosition : t.position, r =>
        {
            Vector3 p = Vector3.LerpUnclamped(from, to, r);
            if (local) t.localPosition = p;
            else t.position = p;
        });
    }

    public static LTDescr move(GameObject go, Vector3 to, float time) => Move(go.transform, to, time, false);
    public static LTDescr move(GameObject go, Vector2 to, float time) => Move(go.transform, to, time, false);
    /// <summary>A RectTransform moves its anchored position.</summary>
    public static LTDescr move(RectTransform rect, Vector3 to, float time) => Move(rect, to, time, true);

    static LTDescr Scale(Transform t, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Add(t.gameObject, time, () => from = t.localScale, r => t.localScale = Vector3.LerpUnclamped(from, to, r));
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time) => Scale(go.transform, to, time);
    public static LTDescr scale(RectTransform rect, Vector3 to, float time) => Scale(rect, to, time);

    static LTDescr RotateAround(Transform t, Vector3 axis, float angle, float time)
    {
        Quaternion from = Quaternion.identity;
        return Add(t.gameObject, time, () => from = t.localRotation, r => t.localRotation = from * Quaternion.AngleAxis(angle * r, axis));
    }

    public static LTDescr rotateAround(GameObject go, Vector3 axis, float angle, float time) => RotateAround(go.transform, axis, angle, time);
    public static LTDescr rotateAround(RectTransform rect, Vector3 axis, float angle, float time) => RotateAround(rect, axis, angle, time);

    static LTDescr Value<T>(GameObject go, float time, Func<float, T> at)
    {
        LTDescr d = null;
        d = Add(go, time, null, r => (d.onUpdate as Action<T>)?.Invoke(at(r)));
        return d;
    }

    public static LTDescr value(GameObject go, float from, float to, float time) => Value(go, time, r => from + (to - from) * r);
    public static LTDescr value(GameObject go, Vector2 from, Vector2 to, float time) => Value(go, time, r => from + (to - from) * r);
    public static LTDescr value(GameObject go, Vector3 from, Vector3 to, float time) => Value(go, time, r => Vector3.LerpUnclamped(from, to, r));
    public static LTDescr value(GameObject go, Color from, Color to, float time) => Value(go, time, r => Color.LerpUnclamped(from, to, r));

    public static LTDescr delayedCall(float delay, Action callback) => Add(null, delay, null, null).setOnComplete(callback);

    public static void cancel(GameObject go) { tweens.RemoveAll(d => d.target != null && ReferenceEquals(d.target, go)); }
    public static void cancelAll(GameObject go) => cancel(go);
    public static bool isTweening(GameObject go) => tweens.Any(d => ReferenceEquals(d.target, go));
    public static void reset() { tweens.Clear(); }

    /// <summary>Advances every tween by one frame; the stand-in host calls it after Update.</summary>
    public static void update()
    {
        foreach (LTDescr d in tweens.ToList())
        {
            if (!tweens.Contains(d)) continue;
            if (!(d.target is null) && !d.target)
            {
                tweens.Remove(d);
                continue;
            }
            float dt = d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (d.delay > 0f)
            {
                d.delay -= dt;
                if (d.delay > 0f) continue;
                dt = -d.delay;
            }
            if (!d.started)
            {
                d.started = true;
                d.begin?.Invoke();
            }
            d.passed += dt;
            float ratio = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
            d.apply?.Invoke(d.Eased(ratio));
            if (ratio < 1f) continue;
            if (d.loops < 0 || --d.loops > 0)
            {
                d.passed = 0f;
                continue;
            }
            tweens.Remove(d);
            d.onComplete?.Invoke();
        }
    }
}

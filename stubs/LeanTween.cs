// Stand-in for the LeanTween tweening library (not to be had here): scale and value tweens that
// advance each frame on unscaled time, with easing, completion, cancel, pause and resume by id.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInExpo, easeInOutQuad }

public class LTDescr
{
    public int id;
    internal GameObject m_target;
    internal float m_time, m_duration;
    internal Action<float> m_onValue;
    internal Action m_onComplete;
    internal LeanTweenType m_ease = LeanTweenType.linear;
    internal bool m_paused;

    public LTDescr setEase(LeanTweenType ease)
    {
        m_ease = ease;
        return this;
    }
    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    static List<LTDescr> g_tweens = new List<LTDescr>();
    static int g_nextId = 1;

    static LTDescr Add(GameObject target, float duration, Action<float> onValue)
    {
        LTDescr d = new LTDescr { id = g_nextId++, m_target = target, m_duration = duration, m_onValue = onValue };
        g_tweens.Add(d);
        return d;
    }

    public static LTDescr scale(GameObject target, Vector3 to, float time)
    {
        Vector3 from = target.transform.localScale;
        return Add(target, time, t => target.transform.localScale = from + (to - from) * t);
    }

    public static LTDescr value(GameObject target, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(target, time, t => callOnUpdate(from + (to - from) * t));
    }

    public static void cancel(int id) { g_tweens.RemoveAll(d => d.id == id); }
    public static void pause(int id) { g_tweens.ForEach(d => { if (d.id == id) d.m_paused = true; }); }
    public static void resume(int id) { g_tweens.ForEach(d => { if (d.id == id) d.m_paused = false; }); }

    static float Ease(LeanTweenType ease, float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            default: return t;
        }
    }

    /// <summary>
    /// The real LeanTween advances its tweens on its own every frame; in this stub a tween moves
    /// only when Step is called with the frame's time.
    /// </summary>
    internal static void Step(float dt)
    {
        foreach (LTDescr d in g_tweens.ToArray())
        {
            if (d.m_paused || !g_tweens.Contains(d)) continue;
            if (d.m_target == null)
            {
                g_tweens.Remove(d);
                continue;
            }
            d.m_time += dt;
            float t = d.m_duration > 0f ? Mathf.Clamp01(d.m_time / d.m_duration) : 1f;
            d.m_onValue(t >= 1f ? 1f : Ease(d.m_ease, t));
            if (t >= 1f)
            {
                g_tweens.Remove(d);
                if (d.m_onComplete != null) d.m_onComplete();
            }
        }
    }
}

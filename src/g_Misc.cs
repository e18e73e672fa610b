using UnityEngine;

/// <summary>
/// Frame-rate-independent easing: each call closes the same share of the gap per second, whatever
/// the frame time. A speed of 8 closes about 99.97% of the gap in one second.
/// </summary>
public static class g_Misc
{
    static float Factor(float speed, float dt)
    {
        return 1f - Mathf.Exp(-speed * dt);
    }

    public static float InterpolReal(float src, float tgt, float speed, float dt)
    {
        return src + (tgt - src) * Factor(speed, dt);
    }

    public static float InterpolReal(float src, float tgt, float speed, float dt, out float dist)
    {
        float res = InterpolReal(src, tgt, speed, dt);
        dist = Mathf.Abs(tgt - res);
        return res;
    }

    public static Vector3 InterpolVector3(Vector3 src, Vector3 tgt, float speed, float dt)
    {
        return src + (tgt - src) * Factor(speed, dt);
    }

    public static Vector3 InterpolVector3(Vector3 src, Vector3 tgt, float speed, float dt, out float dist)
    {
        Vector3 res = InterpolVector3(src, tgt, speed, dt);
        dist = Vector3.Distance(res, tgt);
        return res;
    }

    public static Quaternion InterpolQuaternion(Quaternion src, Quaternion tgt, float speed, float dt)
    {
        return Quaternion.Slerp(src, tgt, Factor(speed, dt));
    }

    /// <summary>
    /// A count-up: eases toward the target but moves at least minSpeed per second, and lands
    /// exactly on the target instead of passing it.
    /// </summary>
    public static float InterpolPoints(float cur, float tgt, float speed, float dt, float minSpeed)
    {
        float step = Mathf.Max(Mathf.Abs(tgt - cur) * Factor(speed, dt), minSpeed * dt);
        if (Mathf.Abs(tgt - cur) <= step)
        {
            return tgt;
        }
        return cur + (tgt > cur ? step : -step);
    }
}

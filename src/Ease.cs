/*
 * Easing curves that map a progress value time, expected in 0 to 1, onto a value between src and
 * dest; each returns src at 0 and dest at 1. In forms start slow and Out forms end slow. InOut
 * forms rescale time to 0–2 and ease each half over half the distance.
 */
using UnityEngine;

public class Ease {

    public static float Linear(float src, float dest, float time) {
        return (dest - src) * time + src;
    }

    public static float InQuad(float src, float dest, float time) {
        return (dest - src) * time * time + src;
    }

    public static float OutQuad(float src, float dest, float time) {
        // At time 0.5 this is -(dest - src) × 0.5 × (-1.5) + src, which is 75% of the way.
        return -(dest - src) * time * (time - 2.0f) + src;
    }

    public static float InOutQuad(float src, float dest, float time) {
        time *= 2.0f;
        if(time < 1.0f) {
            return (dest - src) / 2.0f * time * time + src;
        } else {
            // The prefix decrement shifts time from 1–2 down to 0–1. For example, 0.75 becomes 1.5
            // and then 0.5, giving 0.5 × (-1.5) - 1 = -1.75, which yields 87.5% of the way.
            return -(dest - src) / 2.0f * (--time * (time - 2.0f) - 1.0f) + src;
        }
    }

    public static float InCube(float src, float dest, float time) {
        return (dest - src) * time * time * time + src;
    }

    public static float OutCube(float src, float dest, float time) {
        time -= 1.0f;
        return (dest - src) * (time * time * time + 1.0f) + src;
    }

    public static float InOutCube(float src, float dest, float time) {
        time *= 2.0f;
        if (time < 1.0f) {
            return (dest - src) / 2.0f * time * time * time + src;
        } else {
            time -= 2.0f;
            return (dest - src) / 2.0f * (time * time * time + 2.0f) + src;
        }
    }

    public static float InExpo(float src, float dest, float time) {
        // Time 0 is special-cased because 2^-10 is not zero, so the formula alone would start
        // about 0.1% past src.
        return (time <= 0.0f) ? src : (dest - src) * Mathf.Pow(2.0f, 10.0f * (time - 1.0f)) + src;
    }

    public static float OutExpo(float src, float dest, float time) {
        return (time >= 1.0f) ? dest : (dest - src) * (-Mathf.Pow(2.0f, -10.0f * time) + 1.0f) + src;
    }

    public static float InOutExpo(float src, float dest, float time) {
        if (time <= 0.0f) { return src; }
        else if (time >= 1.0f) { return dest; }
        time *= 2.0f;

        return (dest - src) / 2.0f * (time < 1.0f ? Mathf.Pow(2.0f, 10.0f * (time - 1.0f)) : -Mathf.Pow(2.0f, -10.0f * (time - 1.0f)) + 2.0f) + src;
    }

    public static float InCircle(float src, float dest, float time) {
        // Time outside 0 to 1 makes the square root's argument negative, and Mathf.Sqrt then
        // returns NaN; the same holds for the other circle curves.
        return -(dest - src) * (Mathf.Sqrt(1.0f - time * time) - 1.0f) + src;
    }

    public static float OutCircle(float src, float dest, float time) {
        time -= 1.0f;
        return (dest - src) * Mathf.Sqrt(1.0f - time * time) + src;
    }

    public static float InOutCircle(float src, float dest, float time) {
        time *= 2.0f;
        if (time < 1.0f) {
            return -(dest - src) / 2.0f * (Mathf.Sqrt(1.0f - time * time) - 1.0f) + src;
        } else {
            time -= 2.0f;
            return (dest - src) / 2.0f * (Mathf.Sqrt(1.0f - time * time) + 1.0f) + src;
        }
    }
}

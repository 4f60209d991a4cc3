// Stands in for NGUI's tweens (TweenPosition, TweenScale, TweenRotation): Begin(go, duration, to)
// moves the value from where it is to `to` over the duration, a step each frame, ending at `to`.
using UnityEngine;

/// <summary>
/// Unlike NGUI's UITweener, this one has no delay, easing curve, loop or ping-pong style, or finish
/// callback. It plays once, linearly, driven by the scaled Time.deltaTime.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration;
    private float elapsed;

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
    {
        T tween = go.GetComponent<T>();
        if (tween == null)
            tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.elapsed = 0f;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Sample(factor);
        if (factor >= 1f)
            enabled = false;
    }

    // Sets the value at factor (0 to 1) of the way; 1 is exactly the target.
    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return tween;
    }

    protected override void Sample(float factor)
    {
        transform.localPosition = factor < 1f ? from + (to - from) * factor : to;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }

    protected override void Sample(float factor)
    {
        transform.localScale = factor < 1f ? from + (to - from) * factor : to;
    }
}

public class TweenRotation : UITweener
{
    public Quaternion from;
    public Quaternion to;

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation tween = Begin<TweenRotation>(go, duration);
        tween.from = go.transform.localRotation;
        tween.to = rot;
        return tween;
    }

    protected override void Sample(float factor)
    {
        transform.localRotation = factor < 1f ? Quaternion.Lerp(from, to, factor) : to;
    }
}

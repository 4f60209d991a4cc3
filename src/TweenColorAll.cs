/*
 * Begin snapshots the colours of the widgets found under the object at that moment and records the
 * target. Sample then interpolates every channel, including alpha, from that snapshot. Widgets
 * added after Begin are not tweened.
 */
using UnityEngine;

/// <summary>
/// Tweens the colour of every widget under an object, frame by frame.
/// </summary>
public class TweenColorAll : UITweener
{
    private UIWidget[] widgets;
    private Color[] from;
    private Color to;

    public static TweenColorAll Begin(GameObject go, float duration, Color color)
    {
        TweenColorAll tween = Begin<TweenColorAll>(go, duration);
        tween.widgets = go.GetComponentsInChildren<UIWidget>();
        tween.from = new Color[tween.widgets.Length];
        for (int i = 0; i < tween.widgets.Length; i++)
        {
            tween.from[i] = tween.widgets[i].color;
        }
        tween.to = color;
        return tween;
    }

    protected override void Sample(float factor)
    {
        for (int i = 0; i < widgets.Length; i++)
        {
            // For example, at factor 0.5, from opaque red (1,0,0,1) to clear black (0,0,0,0) gives
            // (0.5,0,0,0.5).
            widgets[i].color = new Color(
                Mathf.Lerp(from[i].r, to.r, factor),
                Mathf.Lerp(from[i].g, to.g, factor),
                Mathf.Lerp(from[i].b, to.b, factor),
                Mathf.Lerp(from[i].a, to.a, factor));
        }
    }
}

using UnityEngine;

/// <summary>
/// Tweens the colour of every widget under an object, frame by frame.
/// </summary>
public class TweenColorAll : MonoBehaviour
{
    private UIWidget[] widgets;
    private Color[] from;
    private Color to;
    private float duration;
    private float elapsed;

    public static TweenColorAll Begin(GameObject go, float duration, Color color)
    {
        TweenColorAll tween = go.GetComponent<TweenColorAll>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenColorAll>();
        }

        tween.widgets = go.GetComponentsInChildren<UIWidget>();
        tween.from = new Color[tween.widgets.Length];
        for (int i = 0; i < tween.widgets.Length; i++)
        {
            tween.from[i] = tween.widgets[i].color;
        }
        tween.to = color;
        tween.duration = duration;
        tween.elapsed = 0f;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i].color = new Color(
                Mathf.Lerp(from[i].r, to.r, t),
                Mathf.Lerp(from[i].g, to.g, t),
                Mathf.Lerp(from[i].b, to.b, t),
                Mathf.Lerp(from[i].a, to.a, t));
        }

        if (t >= 1f)
        {
            enabled = false;
        }
    }
}

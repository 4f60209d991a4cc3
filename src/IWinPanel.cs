using System.Collections;
using UnityEngine;

/// <summary>
/// A panel of the end-of-level screens: it is brought in, plays, then is taken out.
/// </summary>
public abstract class IWinPanel : MonoBehaviour
{
    public virtual string Title
    {
        get { return string.Empty; }
    }

    public abstract IEnumerator Play();

    public IEnumerator Show()
    {
        Vector3 scale = transform.localScale;
        transform.localScale = scale * 0.1f;
        TweenScale.Begin(gameObject, 0.3f, scale);
        yield return new WaitForSeconds(0.3f);
    }

    public IEnumerator Hide()
    {
        TweenScale.Begin(gameObject, 0.3f, transform.localScale * 0.1f);
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }
}

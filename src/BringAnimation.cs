using UnityEngine;

public class BringAnimation : MonoBehaviour
{
    /// <summary>
    /// Grows the popup from a tenth of its scale to its scale.
    /// </summary>
    public void Initialize()
    {
        Vector3 scale = transform.localScale;
        transform.localScale = scale * 0.1f;
        TweenScale.Begin(gameObject, 0.3f, scale);
    }
}

/*
 * Fades a sprite in: alpha stays at 0 until startDelay, then rises linearly to 1 over fadeTime.
 */
using UnityEngine;

public class FadeSpriteController : MonoBehaviour {
	protected float lifeTime;
	protected UISprite sprite;
	public float fadeTime = 0.3f;
	public float startDelay = 0.0f ;

	// Use this for initialization
	void Start () {
		this.sprite = this.GetComponent<UISprite>();
	}

	void Awake () {
		lifeTime = 0f;
		SetAlpha(0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		lifeTime+= Time.deltaTime;
		float newAlpha = 0f;
		if (lifeTime >= startDelay)
		{
			// start fading
			newAlpha = Mathf.Min(1f, (lifeTime- startDelay)/fadeTime);
		}
		SetAlpha(newAlpha);
	}
	
	private void SetAlpha(float value)
	{
		if (this.sprite != null)
		{
			Color color = this.sprite.color;
			color.a = value;
			this.sprite.color = color;
		}
	}
}

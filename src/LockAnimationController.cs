using UnityEngine;
using System.Collections;

public class LockAnimationController : MonoBehaviour {
	protected UISprite[] sprites;
	private Quaternion[] rotations;
	public float animationFrequencyTime = 20;
	
	// Use this for initialization
	void Start () 
	{
		var spritesInChildren = this.gameObject.GetComponentsInChildren<UISprite>();
		this.sprites= new UISprite[spritesInChildren.Length];
		this.rotations = new Quaternion[spritesInChildren.Length];
		for (int i =0; i<spritesInChildren.Length;i++)
		{
			this.sprites[i] = spritesInChildren[i];
			this.rotations[i] = spritesInChildren[i].transform.localRotation;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each frame has a deltaTime/frequency chance, so the animation triggers about once every
		// animationFrequencyTime seconds on average.
		if (Random.value <= Time.deltaTime/animationFrequencyTime)
		{
			this.PlayAnimation();
		}
	}
	
	private void PlayAnimation()
	{
		StartCoroutine(Swing());
	}

	// Each sprite swings away, then back to the rotation it had at start.
	private IEnumerator Swing()
	{
		foreach (UISprite sprite in sprites)
		{
			TweenRotation.Begin(sprite.gameObject, 0.15f, Quaternion.Euler(0, 0, 15));
		}
		yield return new WaitForSeconds(0.15f);
		for (int i = 0; i < sprites.Length; i++)
		{
			TweenRotation.Begin(sprites[i].gameObject, 0.15f, rotations[i]);
		}
	}
}

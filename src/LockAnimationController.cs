using UnityEngine;

public class LockAnimationController : MonoBehaviour {
	protected UISprite[] sprites;
	public float animationFrequencyTime = 20;
	
	// Use this for initialization
	void Start () 
	{
		var spritesInChildren = this.gameObject.GetComponentsInChildren<UISprite>();
		this.sprites= new UISprite[spritesInChildren.Length];
		for (int i =0; i<spritesInChildren.Length;i++)
		{
			this.sprites[i] = spritesInChildren[i];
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
	}
}

/*
 * On start, sets this object's sprite to the tutorial cursor image; this needs a UISprite on the
 * same object.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
		UISprite sprite = this.gameObject.GetComponent<UISprite>();
		
		sprite.spriteName="Game/Tutorial/cursor";

	}
}

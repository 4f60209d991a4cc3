using UnityEngine;

public class TutorialHand : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
		UISprite bh = this.gameObject.GetComponent<UISprite>();
		
		bh.spriteName="Game/Tutorial/cursor";

	}
}

/*
 * Toggles the saved music setting when clicked, and shows the child sprite "Disable" while music
 * is off.
 */
using DaldeVel.Manager;
using UnityEngine;

public class MusicButtonBehaviour : MonoBehaviour {

	private bool active;
	private UISprite iconDisable;

	// Use this for initialization
	void Awake () {
		this.active = DaldeVelLoadSaveManager.Singleton.GetMusic();
		iconDisable = transform.Find("Disable").GetComponent<UISprite>();
		iconDisable.enabled = !active;
	}
	
	void OnClick()
	{
		active = !active;
		DaldeVelLoadSaveManager.Singleton.SetMusic(active);
		iconDisable.enabled = !active;
	}
}

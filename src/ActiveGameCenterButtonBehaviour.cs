/*
 * On click, asks the platform social API to authenticate the local user and logs the result.
 */
using UnityEngine;

public class ActiveGameCenterButtonBehaviour : MonoBehaviour {
	void OnClick () {
		Debug.Log("GameCenter Star");
		Social.localUser.Authenticate( delegate( bool success ) {
			Debug.Log("GameCenter Star Status: "+success);
		});
	}
}

/*
 * On click, destroys the parent object, closing whatever holds this button.
 */
using UnityEngine;

public class CloseButtonBehaviour : MonoBehaviour {

	void OnClick()
	{
		DestroyObject(gameObject.transform.parent.gameObject);
	}
}

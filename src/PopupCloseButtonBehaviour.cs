/*
 * On click, destroys the parent object, closing the popup that holds it.
 */
using UnityEngine;

public class PopupCloseButtonBehaviour : MonoBehaviour {
	
	void OnClick()
	{
		Destroy(transform.parent.gameObject);
	}
}

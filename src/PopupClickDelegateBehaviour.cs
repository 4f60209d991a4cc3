/*
 * Runs the assigned callback, if there is one, with this button object, then destroys the button's
 * parent, so every click closes the popup it sits in.
 */
using UnityEngine;

public delegate void ClickDelegate(GameObject button);

public class PopupClickDelegateBehaviour : MonoBehaviour {

	private ClickDelegate clickDelegate;

	void OnClick()
	{
		if(clickDelegate != null){
			ClickDelegate(gameObject);
		}

		Destroy(gameObject.transform.parent.gameObject);
	}

	public ClickDelegate ClickDelegate
	{
		set
		{
			clickDelegate = value;
		}

		get
		{
			return clickDelegate;
		}
	}
}

/*
 * On click, sends OnBuyClick to the parent, which must handle it.
 */
using UnityEngine;

public class BuyButtonBehaviour : MonoBehaviour {

	void OnClick()
	{
		transform.parent.SendMessage("OnBuyClick",SendMessageOptions.RequireReceiver);
	}
}

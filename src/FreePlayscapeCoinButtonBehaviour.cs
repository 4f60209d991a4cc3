/*
 * Receives the button click and does nothing with it.
 */
using UnityEngine;

public class FreePlayscapeCoinButtonBehaviour : MonoBehaviour
{
	
	void OnClick()
	{
	}
}

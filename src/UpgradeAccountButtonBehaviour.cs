/*
 * Receives the button click and does nothing with it.
 */
using UnityEngine;

public class UpgradeAccountButtonBehaviour : MonoBehaviour 
{

	void OnClick () 
    {
	}
}

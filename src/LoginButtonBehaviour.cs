/*
 * On click, starts a Facebook login through the current state. It passes no success callback and
 * shows any error message in an alert popup.
 */
using UnityEngine;
using DaldeVel;
using DaldeVel.Manager;


public class LoginButtonBehaviour : MonoBehaviour 
{

	void OnClick () 
    {
		DaldeVelSagaManager.Singleton.CurrentState.LoginWithFacebook(null, message =>
			DaldeVelPopupManager.Singleton.ShowAlertPopup("popup.error.title".Localize(), message, "popup.error.button".Localize(), gameObject => { return; }));
	}
}

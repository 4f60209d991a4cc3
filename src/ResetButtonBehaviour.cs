/*
 * Button handler that resets saved data through the load/save manager.
 */
using UnityEngine;
using DaldeVel.Manager;

public class ResetButtonBehaviour : MonoBehaviour {
	void OnClick () {
	    DaldeVelLoadSaveManager.Singleton.Reset();
	}
}

/*
 * Button handler that loads the Loose scene when clicked.
 */
using UnityEngine;
using DaldeVel.Manager;

public class CheatLoose : MonoBehaviour {
	void OnClick () {
		Application.LoadLevel("Loose");
	}
}

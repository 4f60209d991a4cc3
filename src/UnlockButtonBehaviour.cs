/*
 * On click, unlocks each world listed in the level constants by its index and reloads the current
 * scene.
 */
using DaldeVel.Manager;
using UnityEngine;
using System.Collections;

public class UnlockButtonBehaviour : MonoBehaviour 
{	
	void OnClick () 
	{
		ArrayList worlds = DaldeVel.Manager.DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels", "worlds");
		for(int i=0; i<worlds.Count; i++)
		{
			DaldeVelLoadSaveManager.Singleton.UnlockWorld(i, true);
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}

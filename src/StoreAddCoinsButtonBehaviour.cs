/*
 * On click, adds 250000 to the saved gold total.
 */
using DaldeVel.Manager;
using UnityEngine;

public class StoreAddCoinsButtonBehaviour : MonoBehaviour
{
	void OnClick ()
	{
		DaldeVelLoadSaveManager.Singleton.SetGold(DaldeVelLoadSaveManager.Singleton.GetGold()+250000);
	}
}

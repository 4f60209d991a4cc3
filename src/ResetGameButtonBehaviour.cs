/*
 * On click, resets the saved game data through the load/save manager.
 */
using UnityEngine;
using DaldeVel.Manager;

public class ResetGameButtonBehaviour : MonoBehaviour
{
    void OnClick()
    {
        DaldeVelLoadSaveManager.Singleton.Reset();
	}
}

/*
 * On click, reads the worlds list from the levels constants and unlocks every world by index, from
 * 0 to the count minus 1.
 */
using System.Collections;
using DaldeVel.Manager;
using UnityEngine;

public class UnlockAllLevelsButtonBehaviour : MonoBehaviour
{
    void OnClick()
    {
        ArrayList worlds = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels", "worlds");

        for (int i = 0; i < worlds.Count; i++)
        {
            DaldeVelLoadSaveManager.Singleton.UnlockWorld(i, true);
        }
    }
}

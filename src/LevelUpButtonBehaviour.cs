/*
 * On click, asks the save manager to raise the stored RPG level.
 */
using UnityEngine;
using DaldeVel.Manager;

public class LevelUpButtonBehaviour : MonoBehaviour {

    void OnClick ()
    {
        DaldeVelLoadSaveManager.Singleton.AddRPGLevel();
    }
}

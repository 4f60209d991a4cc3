/*
 * Button handler that adds 10000 to the saved gold total on each click.
 */
using DaldeVel.Manager;
using UnityEngine;

public class CheatAddMoney : MonoBehaviour {
    void OnClick()
    {
        DaldeVelLoadSaveManager.Singleton.SetGold(DaldeVelLoadSaveManager.Singleton.GetGold() + 10000);
    }
}

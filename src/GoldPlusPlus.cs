/*
 * On click, reads the saved gold and writes back that amount plus 5000.
 */
using UnityEngine;
using DaldeVel.Manager;

public class GoldPlusPlus : MonoBehaviour
{
   void OnClick()
    {
        int currentGold = DaldeVelLoadSaveManager.Singleton.GetGold();
        DaldeVelLoadSaveManager.Singleton.SetGold(currentGold+5000);
    }
}

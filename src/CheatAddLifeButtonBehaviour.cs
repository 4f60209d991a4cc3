/*
 * Button handler that grants one life through the saga manager.
 */
using DaldeVel.Manager;
using UnityEngine;

public class CheatAddLifeButtonBehaviour : MonoBehaviour {
    void OnClick () {
        DaldeVelSagaManager.Singleton.AddLife (1);
    }
}

/*
 * Button handler that takes one life away through the saga manager.
 */
using DaldeVel.Manager;
using UnityEngine;

public class CheatLostLifeBehaviour : MonoBehaviour {
    void OnClick () {
        DaldeVelSagaManager.Singleton.LostLife ();
    }
}

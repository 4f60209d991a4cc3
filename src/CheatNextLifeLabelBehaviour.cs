/*
 * Each frame, writes the saga manager's time left until the next life into this label.
 */
using UnityEngine;
using DaldeVel.Manager;

public class CheatNextLifeLabelBehaviour : MonoBehaviour
{
	void Update ()
	{
		gameObject.GetComponent<UILabel>().text = DaldeVel.Manager.DaldeVelSagaManager.Singleton.GetTimeLeftNextLife().ToString();
	}
}

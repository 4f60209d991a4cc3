/*
 * Each frame, writes the time until the next life into the child Label as two-digit hours, minutes
 * and seconds.
 */
using System;
using DaldeVel;
using DaldeVel.Manager;
using UnityEngine;

public class EndGameCountdownBehaviour : MonoBehaviour
{
    UILabel label;

    void Awake()
    {
        label = transform.Find("Label").GetComponent<UILabel>();
    }

    void Update()
    {
        var timeLeft = DaldeVelSagaManager.Singleton.GetTimeLeftNextLife();
        // Only the Hours component is used, so whole days are dropped: 1 day 2 h 3 min 4 s shows
        // 02:03:04.
        label.text = String.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
    }
}

/*
 * Drives the lose screen from Start. It logs a level-fail analytics event with the stars earned
 * and the elapsed play time, then shows, plays, hides and destroys the LifesRemain panel in that
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using DaldeVel;
using DaldeVel.Manager;
using DaldeVel.Manager.Data;
using UnityEngine;
using System;

public class LooseControlBehaviour : MonoBehaviour
{
    public LostLifePanelBehaviour   LostLife;
    public LifesRemainBehaviour     LifesRemain;
    public OutOfLifesPanelBehaviour OutOfLifes;

    public AudioClip ShowPopup;
    public AudioClip HidePopup;

    void Start()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {

        var param = new Dictionary<string, string>();

        int stars = 0;
        // Both temp values have fallbacks when missing: stars falls back to 0, and the start time
        // falls back to now, which logs a duration of 0 seconds.
        if (DaldeVelLoadSaveManager.Singleton.ContainsTemp("currentStars"))
        {
            stars = DaldeVelLoadSaveManager.Singleton.GetTempElement<int>("currentStars");
        }

        param.Add("Cake", "" + stars);
        DateTime timeGameStart = DateTime.UtcNow;
        if (DaldeVelLoadSaveManager.Singleton.ContainsTemp("TimeOnGameStart"))
        {
            timeGameStart = DaldeVelLoadSaveManager.Singleton.GetTempElement<DateTime>("TimeOnGameStart");
        }

        // Elapsed time is truncated to whole seconds, so a game started 95.7 s ago logs "95".
        param.Add("TimeSeconds", "" + (int)(DateTime.UtcNow - timeGameStart).TotalSeconds + "");
        // The event name is LevelFail with the analytics level appended directly, with no
        // separator.
        CandyAnalytics.Singleton.LogEvent("LevelFail" + DaldeVelLoadSaveManager.Singleton.GetCurrentAnalyticsLevel(), false, param);


		var currentPanel = LifesRemain as IWinPanel;

		currentPanel.active = true;

		// Each stage waits for the previous one to finish before the next starts.
		yield return StartCoroutine(currentPanel.Show());

		yield return StartCoroutine(currentPanel.Play());

		yield return StartCoroutine(currentPanel.Hide());

		Destroy(currentPanel.gameObject);
        
    }



   
}

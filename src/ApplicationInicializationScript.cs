using UnityEngine;
using DaldeVel.Manager;

public class ApplicationInicializationScript: MonoBehaviour 
{
    
    void Awake ()
    {
        // Keeps the screen from going to sleep.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// A low frame rate cap; everything driven by Update runs 24 times a second.
		Application.targetFrameRate = 24;
        BHAAPI.Singleton.Initialize();

        // Leaves the boot scene straight after initialization.
        Application.LoadLevel("MainMenu");
    }
}

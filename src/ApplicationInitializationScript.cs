/*
 * At startup, refreshes lives, initializes the BHAAPI service, keeps the screen awake and targets
 * 60 fps. It then shows each PNG file from the Branding folder as a splash texture for two
 * seconds, one after another, and finally loads the MainMenu scene.
 */
using System.Collections;
using System.IO;
using DaldeVel.Manager;
using UnityEngine;

public class ApplicationInitializationScript : MonoBehaviour
{
    int currentSplash;
    public GameObject splash;
    void Awake()
    {
        DaldeVelSagaManager.Singleton.UpdateLife();
        BHAAPI.Singleton.Initialize();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        StartCoroutine(SplashUpdate());
    }

    IEnumerator SplashUpdate()
    {
        var brandingPath = Application.dataPath + "/Resources/Branding/";
        var dir = new DirectoryInfo(brandingPath);
        FileInfo[] info = new FileInfo[0];
        Debug.Log(brandingPath);
        // When the folder is missing, info stays an empty array, so the loop is skipped and
        // MainMenu loads at once.
        if (dir.Exists)
        {
             info = dir.GetFiles("*.png");
        }
        foreach (FileInfo file in info)
        {
            
            Debug.Log(file.FullName);
            WWW www = new WWW("file://" + file.FullName);
            // Waits until the file load finishes; a null texture leaves the splash that is already
            // shown in place for another two seconds.
            yield return www;
            var tex = www.texture;
            www.Dispose();
            if (tex != null)
            {
                splash.GetComponent<UITexture>().mainTexture = tex;
            }
            currentSplash++;
            yield return new WaitForSeconds(2f);
        }
        Application.LoadLevel("MainMenu");
    }
}

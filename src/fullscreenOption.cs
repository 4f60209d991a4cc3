/*
 * On click, toggles between fullscreen and windowed mode.
 */
using UnityEngine;
using DaldeVel.Manager;

public class fullscreenOption : MonoBehaviour {

    void OnClick()
    {
        if (!Screen.fullScreen)
        {
            // Fullscreen uses the monitor's current resolution.
            Resolution takedResolution = Screen.currentResolution;
            Screen.SetResolution(takedResolution.width, takedResolution.height, true);
        }
        else {

            // Windowed mode uses 1024x576 unless the desktop constants give another size. Any
            // exception from the lookup keeps the defaults; if only the width reads successfully,
            // the height stays 576.
            int width = 1024;
            int height = 576;
            try
            {
                width = DaldeVelConstantsManager.Singleton.GetElement<int>("desktop", "windowedResolution.width");
                height = DaldeVelConstantsManager.Singleton.GetElement<int>("desktop", "windowedResolution.height");
            }
            catch (System.Exception){}
            Screen.SetResolution(width, height, false);
            
        }
    }
}

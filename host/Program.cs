// The start: does the engine's part and no more. It builds the boot object as the boot scene
// holds it, then runs frames until the game has loaded the main menu.
using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        var boot = new GameObject("Boot");
        boot.SetActive(false);
        boot.AddComponent<UITexture>();
        boot.AddComponent<ApplicationInitializationScript>().splash = boot;
        boot.SetActive(true);

        // Ten minutes of game time at 60 frames a second is far more than the splashes take.
        for (int frame = 0; frame < 36000 && Application.loadedLevelName != "MainMenu"; frame++)
        {
            EngineLoop.RunFrame();
        }
        Console.WriteLine("Loaded level: " + Application.loadedLevelName);
        return Application.loadedLevelName == "MainMenu" ? 0 : 1;
    }
}

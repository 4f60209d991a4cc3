/*
 * The final win-screen panel. On wake it shows the Video node when a recorded video exists and the
 * Artwork node otherwise. Play requests a thumbnail for the video node and then yields forever, so
 * the panel never finishes on its own; the player leaves through the button handlers, which load
 * another scene. PlayVideoButtonClick replays the last recording and logs a share event, and a
 * flag ignores repeat clicks for 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using DaldeVel;
using DaldeVel.Manager;
using UnityEngine;

public class EndPanelBehaviour : IWinPanel
{
    private bool videoPLaying = false;

    public override string Title
    {
        get
        {
            return "endgame.win.terminal.title".Localize();
        }
    }

    void Awake()
    {
        if (EveryplayBH.Singleton.HasVideo())
        {
            transform.Find("Content/Info/Video").gameObject.SetActive(true);
            transform.Find("Content/Info/Artwork").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Content/Info/Artwork").gameObject.SetActive(true);
            transform.Find("Content/Info/Video").gameObject.SetActive(false);
        }
    }

    public override IEnumerator Play()
    {
        // Needs to be local var because of closures
        var currentGO = this.gameObject;
        // The thumbnail callback can arrive after the panel is destroyed; Unity's overloaded null
        // check on the captured GameObject then skips the texture assignment.
        EveryplayBH.Singleton.ShowThumbmail(texture =>
            {
                if (currentGO != null)
                    currentGO.transform.Find("Content/Info/Video/Video").GetComponent<UITexture>().mainTexture = texture;
            });

        while (true)
        {
            yield return null;
        }
    }

    public IEnumerator PlayVideoButtonClick()
    {
        if (!videoPLaying)
        {
            videoPLaying = true;

            Debug.Log("clickButton");
            EveryplayBH.Singleton.playLastRecord();

            var param = new Dictionary<string, string>();
            // The level is turned into a string by concatenation; the surrounding empty strings
            // add nothing to it.
            param.Add("Level", "" + DaldeVelLoadSaveManager.Singleton.GetCurrentAnalyticsLevel()+"");

            CandyAnalytics.Singleton.LogEvent("SocialVideoShare", false, param);
            yield return new WaitForSeconds(1.5f);
            videoPLaying = false;
        }
    }

    public void OnSelectWorldButtonClick()
    {
        Application.LoadLevel("SelectWorld");
    }

    public void OnNextLevelButtonClick()
    {
        int oldWorld = DaldeVelLoadSaveManager.Singleton.GetCurrentWorld();
        int newWorld = DaldeVelLoadSaveManager.Singleton.GetNextWorld();
        
        // If the next level lies in another world, the player goes to world selection; otherwise
        // they go to level selection within the same world.
        if (newWorld != oldWorld)
        {
            Application.LoadLevel("SelectWorld");
        }
        else
        {
            Application.LoadLevel("SelectLevel");
        }
    }

    public void OnRetryButtonClick()
    {
        // UpdateLife returns the current count. With at least one life the Game scene reloads;
        // with zero the life popup is shown and the scene stays.
        var currentLifes = DaldeVelSagaManager.Singleton.UpdateLife();
        if (currentLifes > 0)
        {
            Application.LoadLevel("Game");
            return;
        }

        DaldeVelPopupManager.Singleton.ShowLifePopup();
    }
}

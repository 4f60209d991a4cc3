/*
 * A win-screen panel that shows one achievement and reports it to the platform's social service.
 * Assigning Achievement fills the panel's picture and label straight away, and Play reports
 * whatever is stored then, so the achievement needs to be set before Play runs. Play then enables
 * the Next button and yields each frame until OnNextButtonClick sets finished.
 * ActiveGameCenterClick lets the player sign in and reports the same achievement again if sign-in
 * succeeds.
 */
using System.Collections;
using DaldeVel;
using DaldeVel.Manager;
using UnityEngine;
using Alien.Achievements;

public class AchievementPanelBehaviour : IWinPanel
{
    bool finished;

    private AbstractAchievement achievement;

    public AbstractAchievement Achievement
    {
        get
        {
            return achievement;
        }

        // The setter reads members of value directly, so a null achievement throws here; the
        // children Info/Picture and Info/Label must exist under this panel.
        set
        {
            achievement = value;
            Debug.Log(achievement.TexturePath);
            transform.Find("Info/Picture").GetComponent<UITexture>().mainTexture = achievement.Texture;
            transform.Find("Info/Label").GetComponent<UILabel>().text = achievement.Description;
        }
    }

    public override string Title
    {
        get { return "endgame.win.achievement.title".Localize(); }
    }

    public void Awake()
    {
    }

    public override IEnumerator Play()
    {
        AchievementSystem.Singleton.ReportSocialAchievement(achievement);
      
        // Enables the next button
        foreach (var widget in transform.Find("NextButton").GetComponentsInChildren<UIWidget>())
            widget.enabled = true;

        // Play completes only after OnNextButtonClick, so a caller waiting on this coroutine stays
        // blocked until then.
        while (!finished)
        {
            yield return null;
        }
    }

    public void OnNextButtonClick()
    {

        finished = true;
        // Disables the next button
        foreach (var widget in transform.Find("NextButton").GetComponentsInChildren<UIWidget>())
            widget.enabled = false;
    }

    public void ActiveGameCenterClick()
    {
        // Authentication is asynchronous: the report runs inside the callback and only on success,
        // and a failed sign-in does nothing.
        UnityEngine.Social.localUser.Authenticate((success) =>
        {
            if (success)
            {
                AchievementSystem.Singleton.ReportSocialAchievement(achievement);
            }
        });
    }
}

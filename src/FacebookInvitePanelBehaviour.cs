/*
 * Win-screen panel that invites friends. Play asks the social facade for random friends and, when
 * they arrive, loads up to three portraits into Content/Friends/1 to 3. It then enables Next and
 * waits until finished is set, either by the Next button or by a completed invite. Portraits load
 * in separate coroutines and do not hold up the panel.
 */
using System.Collections;
using DaldeVel;
using DaldeVel.Manager;
using UnityEngine;
using System.Collections.Generic;
using DaldeVel.Manager.Data;

public class FacebookInvitePanelBehaviour : IWinPanel
{
    bool finished = false;

    public override string Title
    {
        get { return "endgame.win.invite.title".Localize(); }
    }

    public override IEnumerator Play()
    {
        // The friend request is asynchronous: Play goes on to enable Next and wait without waiting
        // for the list.
        DaldeVelSagaSocialFacade.GetRandomPlayerFriends((friends) =>
                                                         {
                                                             // Slots are numbered from 1, so index 0 fills
                                                             // Content/Friends/1; with only 2 friends, slot 3
                                                             // keeps its default picture.
                                                             for (int i = 0; i < 3 && i < friends.Count; i++)
                                                             {
                                                                 StartCoroutine(SetPicture(transform.Find(string.Format("Content/Friends/{0}/Portrait", i + 1)).GetComponent<UITexture>(), friends[i]));
                                                             }

                                                         });

        // Enables the next button
        foreach (var widget in transform.Find("NextButton").GetComponentsInChildren<UIWidget>())
            widget.enabled = true;

        while (!finished)
        {
            yield return null;

        }
    }

    public void OnInviteButtonClick()
    {
        if (!finished)
        {
            // finished is set only inside the callback, so the panel stays open until the invite
            // flow reports back.
            DaldeVelSagaSocialFacade.InviteSpecificFriends((friendsAmmount) =>
                                                            {
                                                                finished = true;

                                                                CandyAnalytics.Singleton.LogEvent("SocialInviteFriend");
            });
        }
    }

    public void OnNextButtonClick()
    {
        finished = true;
        // Disables the next button
        foreach (var widget in transform.Find("NextButton").GetComponentsInChildren<UIWidget>())
            widget.enabled = false;
    }

    public IEnumerator SetPicture(UITexture texture, DaldeVelAvatar avatar)
    {
        if (!System.String.IsNullOrEmpty(avatar.ImagePath))
        {
            WWW www = new WWW(avatar.ImagePath);
            yield return www;
            if (System.String.IsNullOrEmpty(www.error))
            {
                texture.mainTexture = www.texture;
            }

            // After the download attempt, every widget under the slot is marked as changed so NGUI
            // redraws it, even when the download failed.
            foreach (var widget in texture.transform.parent.GetComponentsInChildren<UIWidget>())
                widget.MarkAsChanged();
        }
    }
}

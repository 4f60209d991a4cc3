/*
 * Win-screen panel comparing the player with a beaten friend. Play spawns two avatar elements from
 * FriendPrefab, one under Content/Info/Me for the current user and one under Content/Info/Friend
 * for Friend. It then runs the laser animation, enables the Next button and waits until finished
 * is set. Either the Next button or a successful feed share sets finished; a failed share shows an
 * error popup and leaves the panel open. Friend must be assigned before Play runs.
 */
using System.Collections;
using DaldeVel;
using DaldeVel.Manager;
using UnityEngine;
using DaldeVel.Manager.Data;

public class FacebookBeatFriendPanelBehaviour : IWinPanel
{
    public GameObject FriendPrefab;

    bool finished = false;

    private DaldeVelAvatar friend;

    public DaldeVelAvatar Friend
    {
        get
        {
            return friend;
        }
        set
        {
            friend = value;
        }
    }

    public override string Title
    {
        get { return "endgame.win.beat.title".Localize(); }
    }

    public override IEnumerator Play()
    {
        // Both SetPicture coroutines start without being awaited, so the image downloads run in
        // parallel with the animation.
        StartCoroutine(SetPicture(transform.Find("Content/Info/Me"), DaldeVelSagaManager.Singleton.CurrentUser, false));
        StartCoroutine(SetPicture(transform.Find("Content/Info/Friend"), Friend, true));

        // PlayLaserAnimation looks up Content/Info/Me/Element and Content/Info/Friend/Element
        // right away. This works because SetPicture names and parents its element before its first
        // yield, so both elements exist once the two calls above return.
        yield return StartCoroutine(PlayLaserAnimation());

        foreach (var widget in transform.Find("NextButton").GetComponentsInChildren<UIWidget>())
            widget.enabled = true;

        Debug.Log("Beat " + finished);
        while (!finished)
        {
            yield return null;
        }
    }

    public void OnShareButtonClick()
    {
        // Share clicks made after the panel has finished are ignored.
        if (!finished)
        {
            DaldeVelSagaSocialFacade.FeedBeatFriend(friend, () =>
                                                                {
                                                                    finished = true;

                                                                    CandyAnalytics.Singleton.LogEvent("SocialBeatFriendShare");
                },
                                                                message =>
                                                                {
                                                                    // On failure, the message from the facade is shown
                                                                    // in an error popup. finished stays false, so the
                                                                    // player can share again or press Next.
                                                                    DaldeVelPopupManager.Singleton.ShowAlertPopup(
                                                            "popup.error.title".Localize(), message,
                                                            "popup.error.button".Localize(), 
                                                            gameObject => { return; });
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

    public IEnumerator SetPicture(Transform parent, DaldeVelAvatar avatar, bool isFriend)
    {
        // The element must be named Element because PlayLaserAnimation finds it by that name.
        // After parenting, local position and scale are reset so it sits at the parent's origin at
        // unit scale.
        GameObject pictureGO = Instantiate(FriendPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        pictureGO.name = "Element";
        pictureGO.transform.parent = parent;
        pictureGO.transform.localPosition = Vector3.zero;
        pictureGO.transform.localScale = Vector3.one;

        string arrowSprite = "End Game/Beat/up";
        string borderSprite = "General/Friends/Border/me";

        // The friend's element gets the down arrow and the friend border, and its arrow moves
        // below the avatar to (0, -125, 1). The player's element keeps the up arrow and the border
        // for the player.
        if (isFriend)
        {
            arrowSprite = "End Game/Beat/down";
            borderSprite = "General/Friends/Border/friend";
            Vector3 scale = pictureGO.transform.Find("Arrow").localScale;
            pictureGO.transform.Find("Arrow").localScale = scale;
            pictureGO.transform.Find("Arrow").localPosition = new Vector3(0, -125, 1);
        }

        pictureGO.transform.Find("Arrow").GetComponent<UISprite>().spriteName = arrowSprite;
        pictureGO.transform.Find("Avatar/Border").GetComponent<UISprite>().spriteName = borderSprite;

        // Without an image path the portrait keeps the prefab's texture. With one, the image
        // downloads and is applied only if the request reports no error.
        if (!System.String.IsNullOrEmpty(avatar.ImagePath))
        {
            var texture = pictureGO.transform.Find("Avatar/Portrait").GetComponent<UITexture>();
            WWW www = new WWW(avatar.ImagePath);
            yield return www;
            if (System.String.IsNullOrEmpty(www.error))
            {
                texture.mainTexture = www.texture;
            }
        }
    }

    /// <summary>
    /// Welds the player's portrait first and the friend's second, one after the other, then pauses
    /// half a second before Play enables Next.
    /// </summary>
    public IEnumerator PlayLaserAnimation()
    {
        yield return StartCoroutine(PlayWeldAnimation(transform.Find("Content/Info/Me/Element/Avatar/Portrait").GetComponent<UITexture>()));
        yield return StartCoroutine(PlayWeldAnimation(transform.Find("Content/Info/Friend/Element/Avatar/Portrait").GetComponent<UITexture>()));
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator PlayWeldAnimation(UITexture texture)
    {
        yield return null;
    }
}

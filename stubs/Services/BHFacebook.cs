// Stands in for the BH Facebook plugin (the game's wrapper of the Facebook SDK). There is no
// Facebook here: the only account is the TestUser a test or the host gives it, a session exists
// only after a login for that user, and feed posts and invites are recorded and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BHFacebookUser {
    public string Id;
    public string Name;
    public int Score;
    public List<BHFacebookUser> Friends = new List<BHFacebookUser>();
}

public class BHFacebook {
    private static BHFacebook singleton;

    private BHFacebookUser sessionUser;

    /// <summary>
    /// The Facebook account on this device; null means none, so login fails.
    /// </summary>
    public BHFacebookUser TestUser;

    public List<string> Feeds = new List<string>();

    /// <summary>
    /// The ids of the invited friends.
    /// </summary>
    public List<string> Invites = new List<string>();

    public static BHFacebook Singleton {
        get {
            if (singleton == null) {
                singleton = new BHFacebook();
            }
            return singleton;
        }
    }

    /// <summary>
    /// Valid only while the logged-in user is still the account given.
    /// </summary>
    public bool isSessionValid() {
        return sessionUser != null && sessionUser == TestUser;
    }

    public void Login(Action success, Action<string> fail) {
        if (TestUser == null) {
            fail("Unknown Error");
            return;
        }
        sessionUser = TestUser;
        success();
    }

    public void GetUser(Action<BHFacebookUser> success, Action<string> fail) {
        if (isSessionValid()) {
            success(sessionUser);
        } else {
            Debug.Log("BHFacebook user: not logged in");
            fail("Not logged in");
        }
    }

    /// <summary>
    /// The friends who play are those with a score.
    /// </summary>
    public void GetFriendsPlaying(Action<List<BHFacebookUser>> success, Action<string> fail) {
        if (isSessionValid()) {
            success(sessionUser.Friends.FindAll(friend => friend.Score > 0));
        } else {
            fail("Not logged in");
        }
    }

    public void Feed(string message, Action success, Action<string> fail) {
        if (isSessionValid()) {
            Feeds.Add(message);
            Debug.Log("BHFacebook feed: " + message);
            success();
        } else {
            fail("Not logged in");
        }
    }

    /// <summary>
    /// Sends the request to every friend who does not play yet, then reports how many got it.
    /// </summary>
    public void InviteFriends(Action<int> done) {
        if (!isSessionValid()) {
            Debug.Log("BHFacebook invite: not logged in");
            return;
        }
        List<BHFacebookUser> invited = sessionUser.Friends.FindAll(friend => friend.Score <= 0);
        foreach (BHFacebookUser friend in invited) {
            Invites.Add(friend.Id);
            Debug.Log("BHFacebook invite: " + friend.Id);
        }
        done(invited.Count);
    }

    public void GrantPublishPermission(Action success, Action<string> fail) {
        if (isSessionValid()) {
            success();
        } else {
            fail("Not logged in");
        }
    }
}

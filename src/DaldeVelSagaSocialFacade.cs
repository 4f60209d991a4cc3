/*
 * Passes the game's social requests to BHFacebook.Singleton and turns each plugin user into a
 * DaldeVelAvatar through ToAvatar. Most methods hand their callbacks straight through, while
 * GetPlayerAvatar and GetRandomPlayerFriends convert the answer first and FeedAchievement and
 * GetRandomPlayerFriends only log a failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's social calls, made through the BHFacebook plugin. A score is world * 100 + level + 1,
/// as DaldeVelLoadSaveManager.GetCurrentAnalyticsLevel makes it.
/// </summary>
public static class DaldeVelSagaSocialFacade {
    public static void Login(Action success, Action<string> fail) {
        BHFacebook.Singleton.Login(success, fail);
    }

    public static bool CheckSessionValid() {
        return BHFacebook.Singleton.isSessionValid();
    }

    /// <summary>
    /// The signed-in user, online, with the player's score.
    /// </summary>
    public static void GetPlayerAvatar(Action<DaldeVelAvatar> success, Action<string> fail) {
        BHFacebook.Singleton.GetUser((BHFacebookUser user) => {
            DaldeVelAvatar avatar = ToAvatar(user);
            avatar.IsOnline = true;
            success(avatar);
        }, fail);
    }

    /// <summary>
    /// Returns {world, level}.
    /// </summary>
    public static int[] ConvertScoreToWorldLevel(int score) {
        // Inverts the score rule: score 1203 gives (1202 / 100, 1202 % 100) = {12, 2}, and 12 *
        // 100 + 2 + 1 = 1203.
        return new int[] { (score - 1) / 100, (score - 1) % 100 };
    }

    public static void FeedAchievement(string externalId) {
        // The empty success action and the log-only failure leave the caller with no answer either
        // way.
        BHFacebook.Singleton.Feed("achievement:" + externalId, () => { }, (string message) => {
            Debug.Log("FeedAchievement " + externalId + ": " + message);
        });
    }

    public static void FeedBeatFriend(DaldeVelAvatar friend, Action success, Action<string> fail) {
        BHFacebook.Singleton.Feed("beatfriend:" + friend.Id, success, fail);
    }

    /// <summary>
    /// The friends who play, in random order; nothing is called back without a session.
    /// </summary>
    public static void GetRandomPlayerFriends(Action<List<DaldeVelAvatar>> success) {
        BHFacebook.Singleton.GetFriendsPlaying((List<BHFacebookUser> users) => {
            List<DaldeVelAvatar> friends = users.ConvertAll(ToAvatar);
            // Fisher–Yates shuffle: Range excludes its upper bound, so i + 1 lets j equal i and
            // every order is equally likely; with zero or one friend the loop does not run.
            for (int i = friends.Count - 1; i > 0; i--) {
                int j = UnityEngine.Random.Range(0, i + 1);
                DaldeVelAvatar friend = friends[i];
                friends[i] = friends[j];
                friends[j] = friend;
            }
            success(friends);
        }, (string message) => {
            Debug.Log("GetRandomPlayerFriends: " + message);
        });
    }

    public static void InviteSpecificFriends(Action<int> success) {
        BHFacebook.Singleton.InviteFriends(success);
    }

    public static void GrantPublishPermission(Action success, Action<string> fail) {
        BHFacebook.Singleton.GrantPublishPermission(success, fail);
    }

    /// <summary>
    /// Copies only Id, Name and Score; every other field keeps the value a new DaldeVelAvatar
    /// starts with.
    /// </summary>
    static DaldeVelAvatar ToAvatar(BHFacebookUser user) {
        DaldeVelAvatar avatar = new DaldeVelAvatar();
        avatar.Id = user.Id;
        avatar.Name = user.Name;
        avatar.Score = user.Score;
        return avatar;
    }
}

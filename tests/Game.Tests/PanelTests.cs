/*
 * Tests the end-of-level panels that implement IWinPanel, plus the achievement banner. Login
 * installs a test user whose friends are 8 (score 105) and 9 (no score), and logs in only when
 * asked. Play builds the panel with the children it looks up, runs setup, then plays and hides it
 * over 60 frames. Click sends a button message, steps 25 frames and checks whether the panel
 * closed. Posted feeds and invites are read back from the Fb singleton's lists.
 */
using System;
using System.Collections;
using System.Linq;
using Alien.Achievements;
using DaldeVel.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PanelTests : GameTest
    {
        static BHFacebook Fb => BHFacebook.Singleton;

        static Transform Login(bool logged)
        {
            Transform root = PopupRoot().transform;
            Fb.TestUser = new BHFacebookUser { Id = "7", Friends = { new BHFacebookUser { Id = "8", Score = 105 }, new BHFacebookUser { Id = "9" } } };
            if (logged)
                DaldeVelSagaManager.Singleton.CurrentState.LoginWithFacebook(() => { }, m => { });
            return root;
        }

        // The panel as the end screen holds it, played and then taken out.
        static T Play<T>(Action<T> setup, params string[] textures) where T : IWinPanel, new()
        {
            var go = new GameObject("Panel");
            Array.ForEach(textures, t => Add<UITexture>(go, t));
            // Every panel gets this button child in addition to the listed textures.
            Add<UISprite>(go, "NextButton/Background");
            T panel = go.AddComponent<T>();
            // Setup runs before the coroutine starts, so the fields it assigns are in place when
            // Play reads them.
            setup?.Invoke(panel);
            panel.StartCoroutine(Steps(panel));
            EngineLoop.RunFrames(60);
            return panel;
        }

        static IEnumerator Steps(IWinPanel p)
        {
            // Yielding a started coroutine waits for it to finish, so Hide begins only after Play.
            yield return p.StartCoroutine(p.Play());
            yield return p.StartCoroutine(p.Hide());
        }

        static void Click(IWinPanel p, string button, bool ends)
        {
            p.SendMessage(button);
            EngineLoop.RunFrames(25);
            // A panel that ends has deactivated its own object.
            Assert.Equal(!ends, p.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void PanelAchievementReports()
        {
            Login(true);
            var panel = Play<AchievementPanelBehaviour>(a =>
            {
                Add<UILabel>(a.gameObject, "Info/Label");
                a.Achievement = AchievementSystem.Singleton.AllAchievements["coins/attract300"];
            }, "Info/Picture");
            // The title and the achievement's description appear, the picture gets a texture, and
            // one feed for the achievement is posted along the way.
            Assert.Equal(("Osiągnięcie!", "Przyciągnij magnesem 300 monet"), (panel.Title, Text(panel.transform, "Info/Label")));
            Assert.NotNull(panel.transform.Find("Info/Picture").GetComponent<UITexture>().mainTexture);
            Assert.Equal(new[] { "achievement:attract_300_coin" }, Fb.Feeds);
            Click(panel, "OnNextButtonClick", true);
            // The test button posts the same achievement feed again, for a count of two.
            new GameObject("Test").AddComponent<TestAchievementButtonBehaviour>().SendMessage("OnClick");
            EngineLoop.RunFrame();
            Assert.Equal(2, Fb.Feeds.Count(f => f == "achievement:attract_300_coin"));
        }

        [Theory]
        [InlineData(true, "OnSelectWorldButtonClick", 0, 5, "SelectWorld")]
        [InlineData(false, "OnNextLevelButtonClick", 2, 5, "SelectLevel")]
        [InlineData(false, "OnNextLevelButtonClick", 3, 5, "SelectWorld")]
        [InlineData(false, "OnRetryButtonClick", 0, 1, "Game")]
        [InlineData(false, "OnRetryButtonClick", 0, 0, "")]
        public void PanelEnd(bool video, string button, int level, int lives, string scene)
        {
            Transform root = PopupRoot().transform;
            DaldeVelLoadSaveManager.Singleton.SetCurrentLevel(level);
            DaldeVelLoadSaveManager.Singleton.SetElement("life.count", lives);
            DaldeVelLoadSaveManager.Singleton.SetElement("life.lastTime", DateTime.Now.Ticks);
            EveryplayBH.Singleton.TestHasVideo = video;
            var panel = Play<EndPanelBehaviour>(null, "Content/Info/Video/Video", "Content/Info/Artwork");
            // With a video, the artwork is hidden and the video texture is set; without one, the
            // reverse.
            Assert.NotEqual(video, Node(panel.gameObject, "Content/Info/Artwork").activeSelf);
            Assert.Equal(video, (bool)Node(panel.gameObject, "Content/Info/Video/Video").GetComponent<UITexture>().mainTexture);
            // Replays are 1.5 s apart.
            panel.SendMessage("PlayVideoButtonClick");
            // The second press comes straight after the first, inside the interval, so only one
            // play is counted.
            Click(panel, "PlayVideoButtonClick", false);
            Assert.Equal(1, EveryplayBH.Singleton.Played);
            // Per the rows: select world loads SelectWorld. Next level loads SelectLevel from
            // level 2 but SelectWorld from level 3. Retry with a life loads Game, while retry with
            // no lives opens a popup under the root and loads nothing.
            panel.SendMessage(button);
            Assert.Equal(scene == "" ? 1 : 0, root.childCount);
            // The scene change takes effect one frame after the click.
            EngineLoop.RunFrame();
            Assert.Equal(scene, Application.loadedLevelName);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PanelBeatFriendShares(bool logged)
        {
            Transform root = Login(logged);
            var panel = Play<FacebookBeatFriendPanelBehaviour>(b =>
            {
                (b.FriendPrefab, b.Friend) = (Prefab("Friend"), new DaldeVelAvatar { Id = "8" });
                Add<UISprite>(b.FriendPrefab, "Arrow");
                Add<UISprite>(b.FriendPrefab, "Avatar/Border");
                Add<UITexture>(b.FriendPrefab, "Avatar/Portrait");
                Node(b.gameObject, "Content/Info/Me");
                Node(b.gameObject, "Content/Info/Friend");
            });
            // When logged in, sharing posts a feed for friend 8 and closes the panel. When logged
            // out, nothing is posted, the panel stays, and a 'Not logged in' popup appears.
            Click(panel, "OnShareButtonClick", logged);
            Assert.Equal(logged ? new[] { "beatfriend:8" } : new string[0], Fb.Feeds);
            Assert.Equal(logged ? 0 : 1, root.childCount);
            if (!logged)
                Assert.Equal("Not logged in", Text(root.GetChild(0), "Text/Label"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PanelInviteInvites(bool logged)
        {
            Login(logged);
            var panel = Play<FacebookInvitePanelBehaviour>(null, "Content/Friends/1/Portrait");
            Click(panel, "OnInviteButtonClick", logged);
            // Only friend 9, the one without a score, is invited, and only when logged in.
            Assert.Equal(logged ? new[] { "9" } : new string[0], Fb.Invites);
        }

        [Fact]
        public void PanelAchievementBanner()
        {
            var go = new GameObject("Banner");
            var banner = go.AddComponent<AchievementInterface>();
            (banner.AchievementTitle, banner.AchievementSprite) = (Add<UILabel>(go, "Title"), Add<UISprite>(go, "Sprite"));
            // The title comes from the achievement text, and the key becomes the sprite name.
            banner.fillAchievement("achievements.coins");
            Assert.Equal(("Przyciągnij magnesem 300 monet", "achievements.coins"), (banner.AchievementTitle.text, banner.AchievementSprite.spriteName));
            // The banner survives 311 frames and is destroyed within the next 20; a destroyed
            // object converts to false.
            EngineLoop.RunFrames(311);
            Assert.True(go);
            EngineLoop.RunFrames(20);
            Assert.False(go);
        }
    }
}

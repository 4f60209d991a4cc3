/*
 * Checks scene behaviours at a fixed 1024x768 windowed screen: the lose screen and lost-life
 * panels, cutscene skipping, world-select paging, display options, and Game Center achievements.
 * Go builds a root inactive or a child under a parent, while Make adds a component to an object
 * that is active right away. Cutscene and Worlds assemble shared scenes for several tests.
 * SceneShowProbe takes the place of a world's play button and counts the Show messages it
 * receives.
 */
using System;
using Alien.Achievements;
using DaldeVel.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SceneShowProbe : MonoBehaviour
    {
        /// <summary>
        /// Counts the "Show" messages sent to this object, so a test can see whether a play button
        /// was revealed.
        /// </summary>
        public int Shown;
        void Show() { Shown++; }
    }

    public class SceneTests : GameTest
    {
        static DaldeVelLoadSaveManager S => DaldeVelLoadSaveManager.Singleton;
        static DaldeVelSagaManager Saga => DaldeVelSagaManager.Singleton;

        /// <summary>
        /// Every test starts from this windowed resolution, and the display test restores it at the
        /// end.
        /// </summary>
        public SceneTests() { Screen.SetResolution(1024, 768, false); }

        // A root is built inactive (SetActive(true) wakes it); a child under its parent.
        internal static GameObject Go(string name, Transform parent = null)
        {
            var g = new GameObject(name);
            if (parent == null) g.SetActive(false);
            else g.transform.parent = parent;
            return g;
        }

        /// <summary>
        /// With a null parent the object is a root; unlike Go it is never made inactive, so the
        /// component wakes at once.
        /// </summary>
        internal static T Make<T>(string name, Transform parent = null) where T : Component, new()
        {
            var g = new GameObject(name);
            g.transform.parent = parent;
            return g.AddComponent<T>();
        }


        [Fact]
        public void SceneLoseFlowRetries()
        {
            S.SetTempElement("currentStars", 2);
            // Two stars and a start five seconds ago appear as Cake "2" and TimeSeconds "5" in the
            // LevelFail1 event.
            S.SetTempElement("TimeOnGameStart", DateTime.UtcNow.AddSeconds(-5));
            GameObject root = Go("Loose");
            var loose = root.AddComponent<LooseControlBehaviour>();
            GameObject panel = Go("LifesRemain", root.transform);
            // The panel starts hidden at scale 2 so the test can see the lose screen show it and
            // restore the scale after its animation.
            panel.SetActive(false);
            panel.transform.localScale = new Vector3(2, 2, 1);
            loose.LifesRemain = panel.AddComponent<LifesRemainBehaviour>();
            root.SetActive(true);
            EngineLoop.RunFrame();
            var e = BHAnalytics.Singleton.Events.Find(x => x.Name == "LevelFail1");
            Assert.Equal(("2", "5"), (e.Parameters["Cake"], e.Parameters["TimeSeconds"]));
            Assert.True(panel.activeSelf);
            EngineLoop.RunFrames(60);
            Assert.Equal(new Vector3(2, 2, 1), panel.transform.localScale);
            // Retry loads the Game scene on the following frame.
            panel.SendMessage("OnRetryClick");
            EngineLoop.RunFrame();
            Assert.Equal("Game", Application.loadedLevelName);
            NoErrors();
        }

        [Fact]
        public void SceneLosePanelsAndCheat()
        {
            // One lost life leaves 4, so the panel shows 5 as old and 4 as new.
            Saga.LostLife();
            GameObject root = Go("LostLife");
            foreach (string n in new[] { "Old", "New" }) Make<UILabel>("Label", Go(n, root.transform).transform);
            var lost = root.AddComponent<LostLifePanelBehaviour>();
            lost.LostLifeSound = new AudioClip();
            root.SetActive(true);
            lost.StartCoroutine(lost.Play());
            UILabel old = root.transform.Find("Old/Label").GetComponent<UILabel>(), now = root.transform.Find("New/Label").GetComponent<UILabel>();
            // The new count starts at half red and reaches full red by the end of the 130 frames.
            Assert.Equal(("5", "4", 0.5f), (old.text, now.text, now.color.r));
            Assert.Contains(BHAnalytics.Singleton.Events, x => x.Name == "Loose");
            EngineLoop.RunFrames(130);
            Assert.Equal(new Vector3(150, -740, -10), root.transform.Find("Old").localPosition);
            Assert.Equal(1f, now.color.r);
            // The panel plays its sound clip through an AudioSource it creates.
            Assert.Same(lost.LostLifeSound, ((AudioSource)UnityEngine.Object.FindObjectOfType(typeof(AudioSource))).clip);

            // Four more losses reach zero, so the out-of-lives coroutine keeps yielding until a
            // life is added.
            for (int i = 0; i < 4; i++) Saga.LostLife();
            var outOf = Make<OutOfLifesPanelBehaviour>("OutOfLifes");
            var play = outOf.Play();
            Assert.True(play.MoveNext() && play.MoveNext());
            Saga.AddLife(1);
            Assert.False(play.MoveNext());

            Make<CheatLoose>("Cheat").SendMessage("OnClick");
            EngineLoop.RunFrame();
            Assert.Equal("Loose", Application.loadedLevelName);
            NoErrors();
        }

        /// <summary>
        /// Sets the level the cutscene follows, hands LevelManager the victory object, and places
        /// the skip button under Panel.
        /// </summary>
        static GameObject Cutscene(int level, out GameObject victory)
        {
            S.SetCurrentLevel(level);
            victory = Go("Victory");
            Make<LevelManager>("LevelManager").Victory = victory;
            GameObject root = Go("UI Root");
            root.AddComponent<UIRoot>();
            Make<CutsceneButtonBehaviour>("Skip", Go("Panel", root.transform).transform);
            root.SetActive(true);
            return root;
        }

        [Fact]
        public void SceneCutsceneEscapeSkipsToNextLevel()
        {
            GameObject root = Cutscene(3, out GameObject victory);
            EngineLoop.RunFrames(160);
            // After 160 frames the panel's slide-in has settled at y 150.
            Assert.Equal(new Vector3(0, 150, 0), root.transform.Find("Panel").localPosition);
            Input.Press(KeyCode.Escape);
            EngineLoop.RunFrame();
            // Escape only schedules the load, so the scene name is still empty for one frame.
            Assert.Equal("", Application.loadedLevelName);
            EngineLoop.RunFrame();
            // The skip advances level 3 to 4 and loads Game without showing victory.
            Assert.Equal(("Game", 4), (Application.loadedLevelName, S.GetCurrentLevel()));
            Assert.False(victory.activeSelf);
        }

        [Theory]
        [InlineData(false, 48)]
        [InlineData(false, 49)]
        [InlineData(true, 49)]
        public void SceneCutsceneAfterLevel49ShowsVictory(bool escape, int level)
        {
            GameObject root = Cutscene(level, out GameObject victory);
            EngineLoop.RunFrame();
            if (escape) Input.Press(KeyCode.Escape);
            else root.transform.Find("Panel/Skip").gameObject.SendMessage("OnClick");
            EngineLoop.RunFrames(2);
            bool last = level == 49;
            // Level 48 advances to 49 and loads Game; after 49 the victory object is shown instead
            // and no scene loads.
            Assert.Equal((last, last ? "" : "Game", 49), (victory.activeSelf, Application.loadedLevelName, S.GetCurrentLevel()));
            // The cutscene root is destroyed in every case; Unity's equality treats a destroyed
            // object as null.
            Assert.True(root == null);
            NoErrors();
        }

        [Fact]
        public void SceneCutsceneIgnoresEarlierEscape()
        {
            // An Escape pressed before the cutscene exists must not count as a skip.
            Input.Press(KeyCode.Escape);
            EngineLoop.RunFrame();
            Cutscene(3, out _);
            EngineLoop.RunFrames(3);
            Assert.Equal("", Application.loadedLevelName);
        }

        static gridMoveButton[] Worlds(out DragPanedPagedIndexerBehaviour index, out GameObject worlds)
        {
            Application.LoadLevel("SelectWorld");
            EngineLoop.RunFrame();
            GameObject root = Go("SelectWorld");
            worlds = Go("Worlds", root.transform);
            Transform grid = Make<UIGrid>("Grid", worlds.transform).transform;
            // Worlds are created out of index order to show the buttons sort them by Index.
            foreach (int i in new[] { 2, 0, 1 })
            {
                var w = Make<SelectWorldWorldElementBehaviour>("World" + i, grid);
                w.Index = i;
                w.playButton = Make<SceneShowProbe>("Play", w.transform).gameObject;
            }
            index = root.AddComponent<DragPanedPagedIndexerBehaviour>();
            index.Count = 3;
            var buttons = new gridMoveButton[2];
            for (int k = 0; k < 2; k++)
            {
                buttons[k] = Make<gridMoveButton>(k == 0 ? "Left" : "Right", root.transform);
                (buttons[k].moveIndex, buttons[k].index, buttons[k].go) = (k * 2 - 1, index, worlds);
            }
            root.SetActive(true);
            return buttons;
        }

        [Fact]
        public void SceneWorldPagesMoveAndShowPlayButton()
        {
            gridMoveButton[] b = Worlds(out var index, out GameObject worlds);
            b[1].SendMessage("OnClick");
            // The second click comes while the first move is in action and is ignored, so the
            // position is 1, not 2.
            b[1].SendMessage("OnClick");
            Assert.Equal((1, true), (index.Position, index.InAction));
            Assert.Equal(1, b[1].worlds[1].Index);
            // The world now on screen has had its play button shown exactly once.
            Assert.Equal(1, b[1].worlds[1].playButton.GetComponent<SceneShowProbe>().Shown);
            EngineLoop.RunFrames(60);
            // One page right leaves the worlds at x -200, and the move ends within 60 frames.
            Assert.Equal((-200f, false), (worlds.transform.localPosition.x, index.InAction));
            NoErrors();
        }

        [Theory]
        [InlineData(0, 0, 0)]
        [InlineData(2, 1, 2)]
        public void SceneWorldPagesStayInBounds(int from, int button, int to)
        {
            gridMoveButton[] b = Worlds(out var index, out _);
            index.Position = from;
            b[button].SendMessage("OnClick");
            // Moves past the first or last page are clamped and start no animation.
            Assert.Equal((to, from != to), (index.Position, index.InAction));
            NoErrors();
        }

        [Fact]
        public void SceneDisplayOptions()
        {
            var icon = Make<UISprite>("Fullscreen");
            icon.gameObject.AddComponent<fullscreenOption>();
            icon.gameObject.AddComponent<fullscreenIconUpdate>();
            EngineLoop.RunFrame();
            // A windowed screen shows the unchecked sprite.
            Assert.Equal("Select World/Fullscreen/check_nok", icon.spriteName);
            icon.SendMessage("OnClick");
            EngineLoop.RunFrame();
            // Going fullscreen uses 1920x1080; going back uses 1024x576, a 16:9 window 1024 wide.
            Assert.Equal((true, 1920, 1080, "Select World/Fullscreen/check"), (Screen.fullScreen, Screen.width, Screen.height, icon.spriteName));
            icon.SendMessage("OnClick");
            Assert.Equal((false, 1024, 576), (Screen.fullScreen, Screen.width, Screen.height));
            Screen.SetResolution(1024, 768, false);

            Make<Camera>("UI Camera").orthographicSize = 4;
            GameObject go = Go("Map Camera");
            var v = go.AddComponent<UIViewport>();
            (v.topLeft, v.bottomRight, v.fullSize) = (new GameObject("TL").transform, new GameObject("BR").transform, 2);
            v.topLeft.position = new Vector3(-2, 2);
            v.bottomRight.position = new Vector3(2, -2);
            go.SetActive(true);
            EngineLoop.RunFrame();
            Camera cam = go.GetComponent<Camera>();
            // At 4:3 and orthographic size 4 the view spans 10.67 by 8 units. The corners at x -2
            // and 2 give 3.33 / 10.67 = 0.3125 and width 4 / 10.67 = 0.375, and at y -2 and 2 they
            // give 2 / 8 = 0.25 and height 0.5.
            Assert.Equal((new Rect(0.3125f, 0.25f, 0.375f, 0.5f), 1f), (cam.rect, cam.orthographicSize));

            Make<QuitButton>("Quit").SendMessage("OnClick");
            // Quitting is seen only through its log line.
            Assert.Contains("Application.Quit", Debug.Logged);
            NoErrors();
        }

        [Fact]
        public void SceneGameCenterReportsWhenSignedInAndBannerHides()
        {
            Make<ActiveGameCenterButtonBehaviour>("GameCenter").SendMessage("OnClick");
            // Before any sign-in the button logs that Game Center is not active.
            Assert.Contains("GameCenter Star Status: False", Debug.Logged);
            BHFacebook.Singleton.TestUser = new BHFacebookUser { Id = "1", Name = "A" };
            BHFacebook.Singleton.Login(() => { }, m => { });
            GameObject panel = Go("AchievementPanel");
            Transform info = Go("Info", panel.transform).transform;
            Make<UITexture>("Picture", info);
            Make<UILabel>("Label", info);
            var p = panel.AddComponent<AchievementPanelBehaviour>();
            panel.SetActive(true);
            p.Achievement = AchievementSystem.Singleton.AllAchievements["stars/total30"];
            panel.SendMessage("ActiveGameCenterClick");
            // Without a signed-in Social user, the click reports nothing.
            Assert.Empty(BHFacebook.Singleton.Feeds);
            // Signed in, the click reports the achievement.
            Social.localUser.TestAuthenticated = true;
            panel.SendMessage("ActiveGameCenterClick");
            Assert.Equal(new[] { "achievement:stars_30" }, BHFacebook.Singleton.Feeds);
            Make<HideBanner>("Banner");
            EngineLoop.RunFrame();
            // The banner is hidden one frame after the HideBanner object wakes.
            Assert.True(BHAds.Singleton.BannerHidden);
            NoErrors();
        }
    }
}

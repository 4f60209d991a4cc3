/*
 * Checks the life counter, Facebook login and score-to-level mapping of DaldeVelSagaManager by
 * writing saved values directly, clicking scene behaviours with SendMessage("OnClick") and
 * stepping frames with EngineLoop. Lives sets the stored count and the time of the last life so
 * that recharge starts from a known clock. The helpers build objects inactive and wire their
 * children before activating them. The fails list and the successes counter are shared between the
 * Login callbacks and the asserts.
 */
using System;
using System.Collections.Generic;
using DaldeVel.Manager;
using DaldeVel.Manager.FSM;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SagaTests : GameTest
    {
        static DaldeVelSagaManager Saga => DaldeVelSagaManager.Singleton;
        static DaldeVelLoadSaveManager Save => DaldeVelLoadSaveManager.Singleton;
        /// <summary>
        /// Receives each failure message, because fails.Add is passed as the error callback; tests
        /// assert it is empty or holds exact messages.
        /// </summary>
        readonly List<string> fails = new List<string>();
        /// <summary>
        /// Incremented by the success callback of Login and of the loading state, so it shows how
        /// many logins completed.
        /// </summary>
        int successes;

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>
        /// An object starts inactive so that components added to it wake only on SetActive(true),
        /// after their fields and children are in place.
        /// </summary>
        static GameObject Inactive(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Stores the last-life time as DateTime ticks minutesAgo in the past. For example,
        /// Lives(1, 65) means one life, with the clock running for 65 minutes.
        /// </summary>
        static void Lives(int count, double minutesAgo)
        {
            Save.SetElement("life.count", count);
            Save.SetElement("life.lastTime", DateTime.Now.AddMinutes(-minutesAgo).Ticks);
        }

        /// <summary>
        /// ContentBehaviour is added while the panel is inactive, so on activation it already finds
        /// Content/Promotional Bar and the sibling BottomButtons, which the asserts inspect.
        /// </summary>
        static GameObject Content()
        {
            GameObject panel = Inactive("Panel"), content = Child(panel, "Content");
            Child(content, "Promotional Bar");
            Child(panel, "BottomButtons");
            content.AddComponent<ContentBehaviour>();
            panel.SetActive(true);
            return panel;
        }

        static LoadingViewControlBehaviour LoadingView()
        {
            GameObject go = Inactive("Loading");
            var view = go.AddComponent<LoadingViewControlBehaviour>();
            // The label is assigned before activation so the view never wakes without one.
            view.Label = Child(go, "Label").AddComponent<UILabel>();
            go.SetActive(true);
            return view;
        }

        /// <summary>
        /// A completed login adds one to successes and a failure appends its message to fails.
        /// </summary>
        void Login() { Saga.CurrentState.LoginWithFacebook(() => successes++, fails.Add); }

        [Fact]
        public void LivesThroughTheScripts()
        {
            // A fresh save starts with the full 5 lives and no wait for the next one.
            Assert.Equal(5, Saga.UpdateLife());
            Assert.Equal(TimeSpan.Zero, Saga.GetTimeLeftNextLife());
            GameObject panel = Content();
            Assert.False(panel.transform.Find("Content/Promotional Bar").gameObject.activeSelf);
            // With full lives the promotional bar stays hidden and the bottom buttons sit at y
            // -180.
            Assert.Equal(-180f, panel.transform.Find("BottomButtons").localPosition.y);

            new GameObject("Lose").AddComponent<CheatLostLifeBehaviour>().SendMessage("OnClick");
            Assert.Equal(4, Saga.UpdateLife());
            // The cases below imply a 30-minute recharge capped at 5. Here 1 life plus 65 minutes
            // gives 2 more lives (3 in total) and 5 minutes into the next, so 25 minutes remain.
            Lives(1, 65);
            GameObject countdown = Inactive("Countdown");
            UILabel label = Child(countdown, "Label").AddComponent<UILabel>();
            countdown.AddComponent<EndGameCountdownBehaviour>();
            countdown.SetActive(true);
            UILabel cheatLabel = new GameObject("Next").AddComponent<UILabel>();
            cheatLabel.gameObject.AddComponent<CheatNextLifeLabelBehaviour>();
            // One frame lets the countdown and cheat behaviours write their labels. 25:00 has
            // already ticked just under a second, so it shows 00:24:59.
            EngineLoop.RunFrame();
            Assert.Equal("00:24:59", label.text);
            // The cheat label carries a fractional-seconds part after the dot, so only its prefix
            // is fixed.
            Assert.StartsWith("00:24:59.", cheatLabel.text);
            panel = Content();
            Assert.True(panel.transform.Find("Content/Promotional Bar").gameObject.activeSelf);
            // With fewer than 5 lives the bar is shown and the buttons drop to y -436.
            Assert.Equal(-436f, panel.transform.Find("BottomButtons").localPosition.y);

            new GameObject("Add").AddComponent<CheatAddLifeButtonBehaviour>().SendMessage("OnClick");
            // The recharged 3 lives plus the added one give 4.
            Assert.Equal(4, Saga.UpdateLife());
            NoErrors();
        }

        [Theory]
        [InlineData(3, 31, 4, 29)]
        [InlineData(1, 29, 1, 1)]
        [InlineData(0, 1000, 5, 0)]
        public void LivesRecharge(int count, double minutesAgo, int expected, double minutesLeft)
        {
            Lives(count, minutesAgo);
            Assert.Equal(expected, Saga.UpdateLife());
            // A second call returns the same count, so reading the lives does not credit the same
            // elapsed time twice.
            Assert.Equal(expected, Saga.UpdateLife());
            // The 0.05-minute tolerance covers time elapsed between Lives and this read. In case
            // (3, 31), one life is gained and 1 minute carries over, leaving 29.
            Assert.InRange(Saga.GetTimeLeftNextLife().TotalMinutes, minutesLeft - 0.05, minutesLeft);
        }

        [Fact]
        public void LostLifeStopsAtZeroAndRestartsTheClock()
        {
            Lives(0, 20);
            // At zero lives a loss keeps the count at 0 but restarts the 30-minute clock,
            // discarding the 20 minutes already elapsed.
            Saga.LostLife();
            Assert.Equal(0, Saga.UpdateLife());
            Assert.InRange(Saga.GetTimeLeftNextLife().TotalMinutes, 29.95, 30);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FreeLifeButton(bool video)
        {
            // Controls whether the ad service reports a video ready, which decides between a free
            // life and an info popup.
            BHAds.Singleton.TestVideoAvailable = video;
            Lives(2, 0);
            Transform root = PopupRoot().transform;

            new GameObject("FreeLife").AddComponent<EndGameFreeLifeButtonBehaviour>().SendMessage("OnClick");
            Assert.Equal(video ? 3 : 2, Saga.UpdateLife());
            // Popups are parented under the root from PopupRoot, so its child count is the number
            // shown.
            Assert.Equal(video ? 0 : 1, root.childCount);
            if (!video)
            {
                Transform popup = root.GetChild(0);
                Assert.Equal("Brak filmu", popup.Find("Title").GetComponent<UILabel>().text);
                Assert.Equal("OK", popup.Find("Button1/Label").GetComponent<UILabel>().text);
            }
            NoErrors();
        }

        [Fact]
        public void LoginLoadsThePlayer()
        {
            // A score of 205 is what yields World 2 and Level 4 in the asserts below.
            BHFacebook.Singleton.TestUser = new BHFacebookUser { Id = "7", Name = "Ala Kot", Score = 205 };
            LoadingViewControlBehaviour view = LoadingView();
            string seen = null;
            // The success callback records the label text and active flag at the moment it runs,
            // proving the loading view is visible with its message during the callback.
            Saga.CurrentState.LoginWithFacebook(() => seen = view.Label.text + view.gameObject.activeSelf, fails.Add);
            Assert.Equal("Pobieranie danych gracza...True", seen);
            Assert.IsType<DaldeVelSagaFacebookState>(Saga.CurrentState);
            Assert.Empty(fails);
            DaldeVelAvatar user = Saga.CurrentUser;
            Assert.True(user.IsOnline);
            // FirstName takes the first word of the Facebook name.
            Assert.Equal("Ala", user.FirstName);
            Assert.Equal(new[] { 2, 4 }, new[] { user.World, user.Level });
            Assert.False(view.gameObject.activeSelf);
            // After loading, the view is hidden and its label is set back to the generic message.
            Assert.Equal("Ładowanie...", view.Label.text);

            // Logged in again: the profile at hand is kept.
            Login();
            Assert.Equal(1, successes);
            Assert.Same(user, Saga.CurrentUser);

            // The logged-in state reloads a lost profile; the online check finds no network.
            BHAAPI.Singleton.Initialize();
            Saga.CurrentUser = new DaldeVelAvatar();
            // Twelve frames give the logged-in state time to notice the empty avatar and reload
            // the profile.
            EngineLoop.RunFrames(12);
            Assert.True(Saga.CurrentUser.IsOnline);
            Assert.False(Saga.CurrentState.IsOnline);
            Assert.True(Saga.CurrentState.IsLogged);
            NoErrors();
        }

        [Fact]
        public void LoginButtonFailsOfflineThenLogsIn()
        {
            // The scene's login button, clicked with no Facebook account: offline, the failure shown.
            Transform root = PopupRoot().transform;
            LoadingViewControlBehaviour view = DaldeVelPopupManager.Singleton.LoadingInstance;
            var button = new GameObject("Login").AddComponent<LoginButtonBehaviour>();
            button.SendMessage("OnClick");
            // The click's work completes within two frames, after which the state and popup are
            // checked.
            EngineLoop.RunFrames(2);
            Assert.IsType<DaldeVelSagaOfflineState>(Saga.CurrentState);
            Assert.Equal(("Błąd", "Nie udało się połączyć z Facebookiem."), (Text(root.GetChild(0), "Title"), Text(root.GetChild(0), "Text/Label")));
            Assert.False(view.gameObject.activeSelf);

            // A session that gives no profile: after the tries, offline with the last error.
            Saga.CurrentState.StateMachine.ChangeState(new DaldeVelSagaLoadingFacebookUserDataState(() => successes++, fails.Add));
            Assert.IsType<DaldeVelSagaOfflineState>(Saga.CurrentState);
            Assert.Equal(new[] { "Not logged in" }, fails);
            Assert.Equal(3, Debug.Logged.FindAll(l => l == "BHFacebook user: not logged in").Count);
            Assert.Equal(0, successes);
            Assert.False(view.gameObject.activeSelf);
            Assert.False(Saga.CurrentUser.IsOnline);

            // With an account, the click logs the player in.
            BHFacebook.Singleton.TestUser = new BHFacebookUser { Id = "7", Name = "Ala Kot", Score = 205 };
            button.SendMessage("OnClick");
            EngineLoop.RunFrames(2);
            Assert.IsType<DaldeVelSagaFacebookState>(Saga.CurrentState);
            Assert.Equal("Ala", Saga.CurrentUser.FirstName);
        }

        [Theory]
        [InlineData(0, 99)]
        public void ScoreGivesWorldAndLevel(int world, int level)
        {
            // Round trip: the analytics level computed from the saved world and level, used as a
            // score, must map back to the same pair.
            Save.SetCurrentWorld(world);
            Save.SetCurrentLevel(level);
            var avatar = new DaldeVelAvatar { Score = Save.GetCurrentAnalyticsLevel() };
            Assert.Equal(new[] { world, level }, new[] { avatar.World, avatar.Level });
        }
    }
}

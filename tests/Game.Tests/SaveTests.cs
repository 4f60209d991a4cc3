/*
 * Exercises DaldeVelLoadSaveManager through profiles kept as key prefixes in PlayerPrefs,
 * currency, star-based unlocking, daily rewards, free spins, RPG levels, localization coverage and
 * the shared parameters CandyAnalytics attaches to BHAnalytics events. Make builds a behaviour
 * inactive, lets the caller configure it, then activates it; Click adds an OnClick. Restart checks
 * which values persist and which are only temporary. Singletons are reached through S so each call
 * reflects current manager state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DaldeVel;
using DaldeVel.JSONParser;
using DaldeVel.Manager;
using DaldeVel.Manager.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests : GameTest
    {
        static DaldeVelLoadSaveManager S => DaldeVelLoadSaveManager.Singleton;

        /// <summary>
        /// The optional setter runs while the object is inactive, so fields are set before the
        /// component wakes.
        /// </summary>
        static GameObject Make<T>(Action<T> set = null) where T : MonoBehaviour, new()
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            set?.Invoke(c);
            go.SetActive(true);
            return go;
        }

        static GameObject Click<T>() where T : MonoBehaviour, new()
        {
            GameObject go = Make<T>();
            go.SendMessage("OnClick");
            return go;
        }

        /// <summary>
        /// The current world and level are set before FinishLevel, matching the order of a real
        /// play.
        /// </summary>
        static void Finish(int w, int l, int stars)
        {
            S.SetCurrentWorld(w);
            S.SetCurrentLevel(l);
            S.FinishLevel(w, l, stars);
        }

        /// <summary>
        /// Moves the stored last reward date back by whole days from today.
        /// </summary>
        static void DaysBack(int days) => S.SetElement("daily.reward.lastDate", DateTime.Today.AddDays(-days).Ticks);

        /// <summary>
        /// Logs a bare event and returns the parameters of the latest recorded event, which holds
        /// the shared values added by CandyAnalytics.
        /// </summary>
        static Dictionary<string, string> Log()
        {
            CandyAnalytics.Singleton.LogEvent("E");
            return BHAnalytics.Singleton.Events.Last().Parameters;
        }

        /// <summary>
        /// CallerFilePath fills in the path of the calling source file, from which the src folder
        /// is located.
        /// </summary>
        static string Here([CallerFilePath] string path = "") => path;

        [Fact]
        public void StartShowsEachSplashThenMainMenu()
        {
            string[] pngs = Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", "Branding"), "*.png");
            Assert.NotEmpty(pngs);
            Assert.Equal(0, Program.Main());
            // Each splash takes 120 frames with up to 2 frames of slack. For example, 3 images end
            // between frame 360 and 362.
            Assert.InRange(Time.frameCount, pngs.Length * 120, pngs.Length * 120 + 2);
            Assert.Equal(5, S.GetElement<int>("life.count"));
            Assert.NotNull(BHAAPI.Singleton.BHAPIBehaviour);
            // Every splash image is logged by its full path, so the test proves each one was
            // shown.
            Assert.All(pngs, png => Assert.Contains(Path.GetFullPath(png), Debug.Logged));
            NoErrors();
        }

        [Fact]
        public void OldStartGoesStraightToMainMenuAt24Fps()
        {
            Make<ApplicationInicializationScript>();
            // The older start script fixes 24 fps on wake, and one frame later it has loaded
            // MainMenu.
            Assert.Equal(24, Application.targetFrameRate);
            Assert.NotNull(BHAAPI.Singleton.BHAPIBehaviour);
            EngineLoop.RunFrame();
            Assert.Equal("MainMenu", Application.loadedLevelName);
            NoErrors();
        }

        [Fact]
        public void ProfilesPrefixKeysAndSurviveRestart()
        {
            Assert.Empty(S.ProfileGetAllUserNames());
            // With no profile the keys carry an empty prefix, so defaults live under keys starting
            // with a dot.
            Assert.True(PlayerPrefs.HasKey(".powerup.consumable.bomb"));
            S.ProfileCreateUser(" a,b ");
            S.ProfileCreateUser("p2");
            // The name " a,b " is stored as "ab"; each created profile becomes the active one.
            Assert.Equal(new[] { "ab", "p2" }, S.ProfileGetAllUserNames());
            Assert.Equal("p2", S.ProfileGetCurrentActiveUser());
            S.SetGold(7);
            S.SetElement("powerup.consumable.bomb", 4);
            S.SetAds(false);
            Assert.Equal("7", PlayerPrefs.GetString("p2.gold"));
            // Creating a name that already exists does not switch the active profile.
            S.ProfileCreateUser("ab");
            Assert.Equal("p2", S.ProfileGetCurrentActiveUser());
            S.SetTempElement<string>("StoreLoadSection", "4");
            Assert.Equal(4, S.GetTempElement<int>("StoreLoadSection"));

            Restart();
            Assert.Equal("p2", S.ProfileGetCurrentActiveUser());
            // Temp elements are not persisted, so they vanish on restart while prefixed values
            // remain.
            Assert.False(S.ContainsTemp("StoreLoadSection"));
            Assert.Equal(7, S.GetGold());
            Assert.Equal(4, S.GetElement<int>("powerup.consumable.bomb"));
            // The restart writes the missing potion default under the active profile's prefix.
            Assert.Equal("0", PlayerPrefs.GetString("p2.powerup.consumable.potion"));
            S.ProfileSetCurrentUserName("ab");
            Assert.Equal(0, S.GetGold());
            // Gold is per profile, but the ads flag turned off while p2 was active still reads off
            // for ab.
            Assert.False(S.HasAds());
            S.ProfileDeleteUser("ab");
            Assert.Equal(new[] { "p2" }, S.ProfileGetAllUserNames());
            // Deleting the active profile leaves none active until the next restart picks p2
            // again.
            Assert.Null(S.ProfileGetCurrentActiveUser());
            Restart();
            Assert.Equal("p2", S.ProfileGetCurrentActiveUser());
        }

        [Fact]
        public void ResetButtonsWipeEveryProfile()
        {
            S.ProfileCreateUser("p");
            S.SetGold(9);
            Click<ResetButtonBehaviour>();
            Assert.Empty(S.ProfileGetAllUserNames());
            Assert.Equal(0, S.GetGold());
            // Reset removes all profiles and rewrites the unprefixed defaults as "0".
            Assert.Equal("0", PlayerPrefs.GetString(".powerup.consumable.bomb"));
            S.SetGold(9);
            Click<ResetGameButtonBehaviour>();
            Assert.Equal(0, S.GetGold());
            NoErrors();
        }

        [Fact]
        public void CoinButtonsAddToGoldNotBucks()
        {
            S.SetGold(1);
            S.SetBucks(12);
            Click<CheatAddMoney>();
            // Each button adds to gold only: 1 + 10000, then + 5000, then + 250000 gives 265001,
            // and bucks stay at 12.
            Assert.Equal(10001, S.GetGold());
            Click<GoldPlusPlus>();
            Assert.Equal(15001, S.GetGold());
            Click<StoreAddCoinsButtonBehaviour>();
            Assert.Equal(265001, S.GetGold());
            Assert.Equal(12, S.GetBucks());
            Restart();
            Assert.Equal(265001, S.GetGold());
            Assert.Equal(12, S.GetBucks());
            NoErrors();
        }

        [Fact]
        public void FinishLevelUnlocksByLevelAndStars()
        {
            Assert.True(S.IsWorldUnlocked(0));
            Assert.False(S.IsLevelUnlocked(0, 1));
            Finish(0, 0, 3);
            Assert.True(S.IsLevelUnlocked(0, 1));
            Finish(0, 1, 1);
            // Finishing again with fewer stars keeps the best result, 1.
            Finish(0, 1, 0);
            Assert.Equal(1, S.GetStarsLevel(0, 1));
            Finish(0, 2, 1);
            // Last level of world 0 with 7 stars: world 1 needs 8.
            Finish(0, 3, 2);
            Assert.False(S.IsLevelUnlocked(1, 0));
            Assert.False(S.IsWorldUnlocked(1));
            Assert.Equal(new[] { 0, 3 }, S.GetLastUnlockedLevel());
            // Raising level 1 from 1 to 2 stars gives world 0 a total of 3+2+1+2 = 8, enough for
            // world 1.
            Finish(0, 1, 2);
            Assert.True(S.IsLevelUnlocked(1, 0));
            Assert.False(S.IsLevelUnlocked(1, 1));
            Assert.False(S.IsWorldUnlocked(2));
            Assert.Equal(new[] { 1, 0 }, S.GetLastUnlockedLevel());
            for (int l = 0; l < 4; l++)
            {
                S.SetCurrentStarsLevel(1, l, l < 3 ? 3 : 1);
            }
            // World 1 now has 3+3+3+1 = 10 stars, which opens world 2 itself but not its first
            // level.
            Assert.False(S.IsLevelUnlocked(2, 0));
            Assert.True(S.IsWorldUnlocked(2));
            S.UnlockWorld(2);
            Assert.False(S.IsLevelUnlocked(2, 1));
            Finish(2, 3, 3);
            // UnlockWorld opens level 0 of world 2; finishing its last level unlocks nothing
            // further.
            Assert.Equal(new[] { 2, 0 }, S.GetLastUnlockedLevel());

            Assert.Equal(new[] { 1, 1 }, S.GetLastPlay());
            S.SetLastPlay(1, 2);
            Assert.Equal(new[] { 2, 3 }, S.GetLastPlay());
        }

        [Fact]
        public void UnlockButtonsOpenEveryLevel()
        {
            Click<UnlockAllLevelsButtonBehaviour>();
            // Unlocking everything leaves level 3 of world 2 as the last unlocked level.
            Assert.Equal(new[] { 2, 3 }, S.GetLastUnlockedLevel());
            S.Reset();
            Assert.Equal(new[] { 0, 0 }, S.GetLastUnlockedLevel());
            GameObject go = Click<UnlockButtonBehaviour>();
            Assert.Equal(new[] { 2, 3 }, S.GetLastUnlockedLevel());
            EngineLoop.RunFrame();
            // The button destroys its own object after a frame; Unity's bool conversion of a
            // destroyed object is false.
            Assert.False(go);
            NoErrors();
        }

        [Fact]
        public void DailyRewardStreakCyclesFiveDays()
        {
            // A fresh save has no reward due, and checking twice does not make one due.
            Assert.False(S.CheckDailyAvailable());
            Assert.False(S.CheckDailyAvailable());
            Assert.Equal(0, S.GetCurrentDay());
            for (int d = 1; d <= 6; d++)
            {
                DaysBack(1);
                Assert.True(S.CheckDailyAvailable());
                Assert.True(S.OpennedYesterday());
                // Consecutive days cycle the streak modulo 5: days 1 to 6 give 1, 2, 3, 4, 0, 1.
                Assert.Equal(d % 5, S.GetCurrentDay());
                S.SaveToday();
                Assert.False(S.CheckDailyAvailable());
                Assert.False(S.OpennedYesterday());
            }
            // A gap of two days breaks the streak back to day 0, and that is what gets saved.
            DaysBack(2);
            Assert.True(S.CheckDailyAvailable());
            Assert.False(S.OpennedYesterday());
            Assert.Equal(0, S.GetCurrentDay());
            S.SaveToday();
            Assert.Equal(0, S.GetElement<int>("daily.reward.lastDay"));
        }

        [Theory]
        [InlineData(false, false, 1, 1)]
        [InlineData(false, false, 0, 0)]
        [InlineData(true, false, 1, 0)]
        [InlineData(false, true, 1, 0)]
        public void DailyPopupOnlyOnMenuWhenDue(bool gameplay, bool store, int daysBack, int popups)
        {
            if (daysBack > 0)
            {
                DaysBack(daysBack);
            }
            var prefab = new GameObject("DailyReward");
            // The registered prefab is what the popup control instantiates as the daily reward.
            Resources.Register("DailyReward", prefab);
            GameObject go = Make<PopupControlBehaviour>(c => { c.Gameplay = gameplay; c.Store = store; c.DailyReward = prefab; });
            EngineLoop.RunFrame();
            // A popup appears only outside gameplay and the store, and only when a day has passed.
            Assert.Equal(popups, go.transform.childCount);
            if (popups > 0)
            {
                // The reward instance is pushed to z -50 relative to its parent.
                Assert.Equal(-50f, go.transform.GetChild(0).localPosition.z);
            }
            NoErrors();
        }

        [Fact]
        public void FreeSpinsBankAndRestartTimer()
        {
            // Before any spin is banked, the remaining time is zero or negative.
            Assert.True(S.GetRemainTime() <= TimeSpan.Zero);
            S.InsertFreeSpin();
            S.InsertFreeSpin(2);
            Assert.Equal(3, S.GetElement<int>("spins"));
            // Banking spins adds 1 and then 2, giving 3, and starts a 30-minute timer; the
            // next-spin time is stored as ticks.
            Assert.InRange(S.GetRemainTime().TotalMinutes, 29.9, 30);
            Assert.Equal(DateTime.Now.AddMinutes(30), new DateTime(S.GetNextTimeFreeSpin()), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void LevelUpStopsAtMaxTierAndAds()
        {
            Assert.Equal(1, S.GetRPGLevel());
            S.SetRPGLevelStars(5);
            // Five stars buy one RPG level and reset the stars to 0.
            GameObject go = Click<LevelUpButtonBehaviour>();
            Assert.Equal(2, S.GetRPGLevel());
            Assert.Equal(0, S.GetRPGLevelStars());
            Assert.False(S.IsRPGLevelMax());
            // Clicked with no stars, the level stays the same; only the next 5 stars raise it to
            // the maximum of 3.
            go.SendMessage("OnClick");
            S.SetRPGLevelStars(5);
            go.SendMessage("OnClick");
            Assert.Equal(3, S.GetRPGLevel());
            Assert.Equal(0, S.GetRPGLevelStars());
            Assert.True(S.IsRPGLevelMax());
            // Reaching the maximum tier leaves ads on; only SetAds turns them off, and that
            // persists.
            Assert.True(S.HasAds());
            S.SetAds(false);
            Restart();
            Assert.False(S.HasAds());
            NoErrors();
        }

        [Fact]
        public void LocalizeFindsEveryKeyTheCodeNames()
        {
            Assert.Equal("Logowanie...", "logging.message".Localize());
            // Goes up two folders from the test file's folder and into src, scanning every .cs
            // file.
            string src = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), "..", "..", "src"));
            // The pattern captures string literals made of word characters and dots that are
            // directly followed by .Localize().
            List<string> keys = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"([\\w.]+)\"\\.Localize\\(\\)").Select(m => m.Groups[1].Value))
                .Distinct().ToList();
            // More than ten keys guards against the pattern silently matching nothing.
            Assert.True(keys.Count > 10);
            Assert.All(keys, k => Assert.False(string.IsNullOrEmpty(k.Localize()), k));
        }

        [Fact]
        public void LogEventAddsSharedParameters()
        {
            Application.LoadLevel("Saga");
            EngineLoop.RunFrame();
            // The Saga scene is loaded first, so CurrentScreen reports it.
            CandyAnalytics.Singleton.LogEvent("E", true, new Dictionary<string, string> { { "k", "v" } });
            var e = BHAnalytics.Singleton.Events.Single();
            Assert.Equal(("E", true, "v"), (e.Name, e.Timed, e.Parameters["k"]));
            var p = e.Parameters;
            // Without a Facebook login the Facebook parameter is "-1"; the other shared parameters
            // show an empty starting save.
            Assert.Equal(("0", "1", "-1", "Saga", "Free", "0"), (p["CoinAmount"], p["LastLevelUnlocked"], p["Facebook"], p["CurrentScreen"], p["UserType"], p["DayIntallGap"]));

            S.SetElement("powerup.consumable.bomb", 2);
            S.SetElement("powerup.upgradable.timemachine", 3);
            S.SetLastLevel(7);
            // An install date 36 hours ago rounds to a gap of 1 day.
            S.SetElement("InstallDate", DateTime.UtcNow.AddHours(-36));
            BHFacebook.Singleton.TestUser = new BHFacebookUser { Id = "1", Name = "A" };
            BHFacebook.Singleton.Login(() => { }, _ => { });
            p = Log();
            // Once logged in, Facebook reports "0", the friends bucket for zero friends.
            Assert.Equal(("0", "7", "1"), (p["Facebook"], p["LastLevelUnlocked"], p["DayIntallGap"]));
            // Upgrades is a JSON object of powerup counts; a potion that was never set reads 0.
            Hashtable u = p["Upgrades"].hashtableFromJson();
            Assert.Equal((2, 0, 3), (Convert.ToInt32(u["Bomb"]), Convert.ToInt32(u["Potions"]), Convert.ToInt32(u["TimeMachine"])));

            CandyAnalytics.Singleton.BuyEvent(new DaldeVelStoreItem { Id = "head.red" });
            e = BHAnalytics.Singleton.Events.Last();
            // BuyEvent logs an untimed ShopBuy with the item's Id and the coin bucket.
            Assert.Equal(("ShopBuy", false, "head.red", "0"), (e.Name, e.Timed, e.Parameters["ItemID"], e.Parameters["CoinAmount"]));
            CandyAnalytics.Singleton.endEvent("E", new Dictionary<string, string> { { "k", "v" } });
            var end = BHFlurry.Singleton.EndedEvents.Single();
            // Ending an event passes only the caller's one parameter, with no shared parameters
            // added.
            Assert.Equal(("E", 1), (end.Name, end.Parameters.Count));
        }

        [Theory]
        [InlineData(5, "1-5", 5, "Minnions")]
        [InlineData(6, "6-25", 6, "Dolphins")]
        [InlineData(26, "26-50", 25, "Dolphins")]
        [InlineData(100, "51-100", 26, "Whale")]
        [InlineData(200, "101-200", 0, "Free")]
        [InlineData(201, "201-400", 0, "Free")]
        [InlineData(401, "401-800", 0, "Free")]
        [InlineData(1000, "801-1000", 0, "Free")]
        [InlineData(2500, "2000-2999", 0, "Free")]
        public void AnalyticsBucketsCoinsFriendsAndSpenders(int count, string bucket, int spent, string user)
        {
            // The same count feeds gold and friends, so both map to the same bucket, while
            // SpentMoney alone sets the user type. For example, 26 spent gives Dolphins and 0
            // gives Free.
            S.SetGold(count);
            S.SetElement("MaxFacebookFriendsPLaying", count);
            S.SetElement("SpentMoney", spent);
            BHFacebook.Singleton.TestUser = new BHFacebookUser { Id = "1", Name = "A" };
            BHFacebook.Singleton.Login(() => { }, _ => { });
            var p = Log();
            Assert.Equal((bucket, bucket, user), (p["CoinAmount"], p["Facebook"], p["UserType"]));
        }
    }
}

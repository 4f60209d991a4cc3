/*
 * Checks the achievement system against its five built-in achievements, starting each test from a
 * clean game set up by GameTest. Events go in through SendEvent with Hashtable data that H builds
 * from single-quoted JSON. Completions reach the listeners and the submit queue in the same order,
 * and a new AchievementSystem reads back what SaveStatus stored. Constraints are tested alone on
 * edge data, and social reports are tested before and after a login.
 */
using System.Collections.Generic;
using System.Linq;
using Alien.Achievements;
using DaldeVel.Manager;
using Xunit;

namespace Game.Tests
{
    public class AchievementTests : GameTest
    {
        static System.Collections.Hashtable H(string json) => MissionTests.H(json);

        /// <summary>
        /// Returns the progress value boxed as an object, so each expected value must have the same
        /// type: coin progress compares as an int and score progress as a float, as the asserts
        /// below show.
        /// </summary>
        static object Current(AchievementSystem a, string id) => a.AllAchievements[id].ToHashtable()["current"];

        [Fact]
        public void AchievementEventsCompleteSubmitAndLoad()
        {
            var a = AchievementSystem.Singleton;
            // The five built-in achievements come in a fixed order, and the IsComplete sequence
            // checked after loading relies on that order.
            Assert.Equal(new[] { "score/total", "world/beat1", "stars/total30", "stars/perfect5", "coins/attract300" }, a.AllAchievements.Keys);
            var heard = new List<string>();
            a.Listeners.Add(x => heard.Add(x.Id));
            // This one event completes three achievements at once, while a score of 4000 leaves
            // score/total open.
            a.SendEvent(AchievementActionType.FinishLevel, H("{'totalStars':30,'world':1,'lastLevel':true,'3stars':5,'score':4000}"));
            a.SendEvent(AchievementActionType.CollectCoins, H("{'coins':300,'magneto':true}"));
            Assert.Equal(new[] { "world/beat1", "stars/total30", "stars/perfect5", "coins/attract300" }, heard);
            var queued = new List<string>();
            while (a.HasAchievementToSubmit) queued.Add(a.GetAchievementToSubmit().Id);
            Assert.Equal(heard, queued);
            a.SaveStatus();

            // A second instance reads the status saved just above, in which only score/total is
            // still open.
            var b = new AchievementSystem();
            Assert.Equal(new[] { false, true, true, true, true }, b.AllAchievements.Values.Select(x => x.IsComplete));
            b.SendEvent(AchievementActionType.FinishLevel, H("{'score':6000}"));
            Assert.True(b.AllAchievements["score/total"].IsComplete);
            // Achievements completed before the reload are not queued again ahead of it, so
            // score/total comes out first.
            Assert.Equal("score/total", b.GetAchievementToSubmit().Id);
        }

        /// <summary>
        /// Each expected digit stands for one event, in order, and is 1 where Check passes. For
        /// Stars 30, a total of 29 fails and a missing total fails. BeatWorld 1 needs world 1
        /// together with lastLevel true.
        /// </summary>
        [Theory]
        [InlineData("{'type':'Stars','value':30}", "{'totalStars':29}|{'totalStars':30}|{}", "010")]
        [InlineData("{'type':'BeatWorld','value':1}", "{'world':1,'lastLevel':false}|{'world':2,'lastLevel':true}|{'world':1}|{'world':1,'lastLevel':true}", "0001")]
        [InlineData("{'type':'Levels3Stars','value':5}", "{'3stars':4}|{'3stars':5}", "01")]
        [InlineData("{'type':'Magneto'}", "{'magneto':false}|{}|{'magneto':true}", "001")]
        public void AchievementConstraintEdges(string constraint, string events, string expected)
        {
            var c = AchievementFactory.MakeConstraint(H(constraint));
            Assert.Equal(expected, string.Concat(events.Split('|').Select(e => c.Check(H(e)) ? "1" : "0")));
            Assert.False(c.Check(null));
        }

        [Fact]
        public void AchievementEventWithoutData()
        {
            var a = AchievementSystem.Singleton;
            // A count achievement is added at runtime, and an event sent without data still counts
            // toward it once.
            a.AllAchievements["levels/any"] = AchievementFactory.MakeAchievement(H("{'id':'levels/any','type':'count','action':'FinishLevel','total':2}"));
            a.SendEvent(AchievementActionType.FinishLevel);
            Assert.Equal(1, Current(a, "levels/any"));
        }

        [Fact]
        public void AchievementRestartLevelAndStaleSave()
        {
            var a = AchievementSystem.Singleton;
            a.SendEvent(AchievementActionType.CollectCoins, H("{'coins':300}"));
            a.SendEvent(AchievementActionType.CollectCoins, H("{'coins':200,'magneto':true}"));
            a.SendEvent(AchievementActionType.FinishLevel, H("{'score':4000}"));
            // Coins count toward coins/attract300 only with magneto, and 200 is short of 300, so
            // nothing is queued.
            Assert.False(a.HasAchievementToSubmit);
            Assert.Equal(200, Current(a, "coins/attract300"));
            // RestartLevel clears coin progress but keeps score progress.
            a.RestartLevel();
            Assert.Equal(0, Current(a, "coins/attract300"));
            Assert.Equal(4000f, Current(a, "score/total"));

            // Saved entries with an unknown id or an unlocalized text are dropped.
            DaldeVelLoadSaveManager.Singleton.SetElement("currentAchievements", "[{'id':'stars/gone','type':'count','action':'FinishLevel','description':'achievements.stars','complete':true},{'id':'stars/total30','type':'count','action':'FinishLevel','description':'achievements.none','complete':true}]".Replace('\'', '"'));
            var b = new AchievementSystem();
            Assert.Equal(5, b.AllAchievements.Count);
            Assert.False(b.AllAchievements["stars/total30"].IsComplete);
        }

        [Fact]
        public void AchievementReportReachesFacebook()
        {
            var a = AchievementSystem.Singleton;
            var ach = a.AllAchievements["stars/total30"];
            a.ReportSocialAchievement(ach);
            Assert.Empty(BHFacebook.Singleton.Feeds);
            BHFacebook.Singleton.TestUser = new BHFacebookUser { Id = "1", Name = "Ann" };
            DaldeVelSagaSocialFacade.Login(() => { }, e => { });
            a.ReportSocialAchievement(ach);
            Assert.Equal(new[] { "achievement:stars_30" }, BHFacebook.Singleton.Feeds);
        }
    }
}

/*
 * Exercises the mission system end to end. Game events advance the current missions, progress
 * survives a save and reload, and replacement picks obey the star budget and group rules. The
 * equipped head scales targets, a store purchase completes a slot, and each constraint type is
 * tested at its edge values. Set fills the three slots with clones of catalogue missions and saves
 * them, so any `new MissionSystem()` built afterwards loads the same slots; Mark records catalogue
 * missions as seen. Several tests build fresh systems on purpose to read back that saved state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BH02.Mission;
using DaldeVel.JSONParser;
using DaldeVel.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissionTests : GameTest
    {
        /// <summary>
        /// Test JSON is written with single quotes, which become double quotes before parsing, so
        /// no value here may contain an apostrophe.
        /// </summary>
        internal static Hashtable H(string json) => json.Replace('\'', '"').hashtableFromJson();

        static DaldeVelLoadSaveManager Save => DaldeVelLoadSaveManager.Singleton;
        static DaldeVelStoreManager Store => DaldeVelStoreManager.Singleton;

        // Puts these catalogue missions in the slots through the game's own clone and save.
        static MissionSystem Set(params string[] ids)
        {
            var ms = MissionSystem.Singleton;
            // Cloning keeps slot progress apart from the catalogue entries. An id missing from the
            // catalogue makes Find return null and the Clone call throw.
            ms.CurrentMissions = ids.Select(id => (AbstractMission)ms.AllMissions.Find(m => m.Id == id).Clone()).ToList();
            ms.Changed = true;
            ms.SaveStatus();
            return ms;
        }

        void Mark(MissionSystem ms, params string[] ids)
        {
            // Marks the catalogue entry itself, not a slot clone.
            foreach (var id in ids) ms.MarkMission(ms.AllMissions.Find(m => m.Id == id));
        }

        [Fact]
        public void MissionEventsMoveSaveAndLoad()
        {
            var ms = Set("distance/total", "jump/count", "score/friends");
            var heard = new List<string>();
            ms.Listeners.Add(m => heard.Add(m.Id));
            // Both height-11 jumps advance distance/total and jump/count, while the height-5 jump
            // advances neither. Distance therefore reaches 200 + 260 = 460 and jumps reach 2;
            // finishing the level adds its score of 700.
            ms.SendEvent(MissionActionType.Jump, H("{'height':11,'distance':200}"));
            ms.SendEvent(MissionActionType.Jump, H("{'height':11,'distance':260}"));
            ms.SendEvent(MissionActionType.Jump, H("{'height':5,'distance':250}"));
            ms.SendEvent(MissionActionType.FinishLevel, H("{'score':700,'Friends':1,'world':1,'duration':31}"));
            Assert.Equal(new[] { "distance/total", "jump/count", "distance/total", "jump/count", "score/friends" }, heard);
            Assert.Equal(new[] { 460f, 2f, 700f }, ms.CurrentMissions.Select(m => m.Current));
            // ResetRun clears only run-scoped progress: jump/count returns to 0 while the distance
            // and score totals stay.
            ms.ResetRun();
            Assert.Equal(new[] { 460f, 0f, 700f }, ms.CurrentMissions.Select(m => m.Current));
            // Another 300 of distance would make 760, and a score of 1200 passes its target.
            // Current stops at 500 and 1000, where both missions complete, while jump/count only
            // reaches 1.
            ms.SendEvent(MissionActionType.Jump, H("{'height':20,'distance':300}"));
            ms.SendEvent(MissionActionType.FinishLevel, H("{'score':1200,'Friends':1,'world':1,'duration':31}"));
            Assert.Equal(new[] { true, false, true }, ms.CurrentMissions.Select(m => m.IsComplete));
            Assert.Equal(new[] { 500f, 1f, 1000f }, ms.CurrentMissions.Select(m => m.Current));
            ms.SaveStatus();

            // A fresh system reads the state saved just above: same ids, same completion flags,
            // and the partial jump count.
            var loaded = new MissionSystem();
            Assert.Equal(new[] { "distance/total", "jump/count", "score/friends" }, loaded.CurrentMissions.Select(m => m.Id));
            Assert.Equal(new[] { true, false, true }, loaded.CurrentMissions.Select(m => m.IsComplete));
            Assert.Equal(1f, loaded.CurrentMissions[1].Current);
        }

        [Theory, InlineData(1)]
        public void MissionPicksKeepRules(int level)
        {
            Save.SetRPGLevel(level);
            var ms = MissionSystem.Singleton;
            // The star budget for this level comes from the constants table.
            int budget = DaldeVelConstantsManager.Singleton.GetElement<int>("rpg", "levels." + level + ".missionSumStars");
            // The unseen head mission outweighs the rest.
            Assert.Equal("powerup/bomb", ms.CurrentMissions[0].Id);
            // A fresh system reloads the same slots, which shows the initial pick was saved.
            Assert.Equal(ms.CurrentMissions.Select(m => m.Id), new MissionSystem().CurrentMissions.Select(m => m.Id));
            // Twelve swaps visit each slot four times. Each round first checks the current three
            // against the pick rules: within budget, three distinct groups, at most one
            // head-constraint and one social mission, the level inside each mission's range, and
            // every current id recorded as seen.
            for (int i = 0; i < 12; i++)
            {
                var cur = ms.CurrentMissions;
                Assert.Equal(3, cur.Count);
                Assert.True(cur.Sum(m => m.Stars) <= budget);
                Assert.Equal(3, cur.Select(m => m.GroupID).Distinct().Count());
                Assert.True(cur.Count(m => m.HasHeadConstraint) <= 1 && cur.Count(m => m.IsSocial) <= 1);
                Assert.All(cur, m => Assert.InRange(level, m.LevelRequired, m.LevelMax));
                Assert.Subset(ms.MissionsSeen, cur.Select(m => m.Id).ToHashSet());
                var groups = cur.Select(m => m.GroupID).ToList();
                // The replacement lands in the same slot and comes from a group that none of the
                // three held before, including the group just removed.
                var next = ms.ChangeMission(cur[i % 3]);
                Assert.Same(next, ms.CurrentMissions[i % 3]);
                Assert.DoesNotContain(next.GroupID, groups);
            }
        }

        [Fact]
        public void MissionPickWeighsStars()
        {
            // Replacing zone leaves a 1-star budget: distance and jump, both seen; the last one needs `< 0`.
            var ms = Set("powerup/bomb", "zone/leave", "potion/mix");
            Mark(ms, "distance/total", "jump/count");
            var picked = new HashSet<string>();
            // Each fresh system reloads the same saved slots, so all 64 trials replace zone/leave
            // from identical state. Both one-star candidates turn up and nothing else does.
            for (int i = 0; i < 64; i++)
            {
                var s = new MissionSystem();
                picked.Add(s.ChangeMission(s.CurrentMissions[1]).Id);
            }
            Assert.Equal(new[] { "distance/total", "jump/count" }, picked.OrderBy(x => x));
        }

        [Theory, InlineData(2, 0, false), InlineData(3, 0, true), InlineData(3, 2, false)]
        public void MissionPickBudgetAndUpgrade(int level, int timeMachine, bool upgrade)
        {
            var ms = Set("zone/leave", "potion/mix", "distance/total");
            Mark(ms, "jump/count", "powerup/bomb", "score/friends");
            // Each finished time-machine transaction counts once. Per the rows, the upgrade
            // mission is picked at level 3 with none bought, but not at level 2 and not after two
            // purchases.
            for (int i = 0; i < timeMachine; i++) Store.FinishTransaction(Store.GetItemLocalData("powerup.timemachine"));
            Save.SetRPGLevel(level);
            var s = new MissionSystem();
            var next = s.ChangeMission(s.CurrentMissions[2]);
            Assert.Equal(upgrade, next.Id == "upgrade/timemachine");
            // Whatever is picked, the three slots stay within that level's star budget.
            Assert.True(s.CurrentMissions.Sum(m => m.Stars) <= DaldeVelConstantsManager.Singleton.GetElement<int>("rpg", "levels." + level + ".missionSumStars"));
        }

        [Fact]
        public void MissionPickWithoutCandidateKeepsSlots()
        {
            // Only the active groups left in the catalogue: no mission passes the filter.
            var ms = Set("distance/total", "jump/count");
            // With only the distance and jump groups left, and both already active, the group
            // filter rejects every entry.
            ms.AllMissions.RemoveAll(m => m.GroupID != "distance" && m.GroupID != "jump");
            // Reset keeps the existing slots rather than emptying them when nothing can be picked.
            ms.Reset();
            Assert.Equal(new[] { "distance/total", "jump/count" }, ms.CurrentMissions.Select(m => m.Id));
            var kept = ms.CurrentMissions[1];
            // When no candidate exists, ChangeMission returns the very mission it was given.
            Assert.Same(kept, ms.ChangeMission(kept));
        }

        [Fact]
        public void MissionHeadFactor()
        {
            var ms = Set("distance/total", "jump/count", "score/friends");
            var score = ms.CurrentMissions[2];
            // The 850 score falls short of the target while the blue head's factor is 1.
            ms.SendEvent(MissionActionType.FinishLevel, H("{'score':850,'Friends':1,'world':1,'duration':31}"));
            Store.EquipItem(Store.GetItemLocalData("head.blue"));
            Assert.Equal(1f, ms.CurrentHeadFactor);
            Assert.False(score.IsComplete);
            // Equipping the red head is saved, and its 0.8 factor lowers the score target to 800.
            // The earlier 850 then completes the mission without a new event.
            Store.EquipItem(Store.GetItemLocalData("head.red"));
            Assert.Equal("red", Save.GetElement<string>("head.equipped"));
            Assert.Equal(0.8f, ms.CurrentHeadFactor, 4);
            Assert.Equal(800f, score.Total);
            Assert.True(score.IsComplete);
        }

        [Fact]
        public void MissionBoughtInStoreCompletes()
        {
            var ms = MissionSystem.Singleton;
            // Buying mission.2 completes the second slot (index 1) by setting Current to Total,
            // and the completion is saved, as the fresh system shows.
            Store.FinishTransaction(Store.GetItemLocalData("mission.2"));
            Assert.Equal(new[] { false, true, false }, ms.CurrentMissions.Select(m => m.IsComplete));
            Assert.Equal(ms.CurrentMissions[1].Total, ms.CurrentMissions[1].Current);
            Assert.Equal(new[] { false, true, false }, new MissionSystem().CurrentMissions.Select(m => m.IsComplete));
        }

        /// <summary>
        /// Each row checks its events in order against one constraint. Height 10 passes only above
        /// 10 and fails when the key is missing; LessDistance 300 passes at exactly 300; Duration
        /// 30 and Friends 0 need more than the value. DistanceInterval includes both ends, Head
        /// reads the key 'Head' case-sensitively, and Upgradable passes for the time machine at
        /// level 2 but not at level 1 or for another item.
        /// </summary>
        [Theory]
        [InlineData("{'type':'Height','value':10}", "{'height':10}|{'height':10.5}|{}", "010")]
        [InlineData("{'type':'Distance','value':100}", "{'distance':99}|{'distance':100}|{'distance':120}|{'distance':110}|R|{'distance':110}", "01100")]
        [InlineData("{'type':'LessDistance','value':300}", "{'distance':300}|{'distance':301}", "10")]
        [InlineData("{'type':'Duration','value':30}", "{'duration':30}|{'duration':31}", "01")]
        [InlineData("{'type':'DistanceInterval','begin':0,'end':1000}", "{'distance':0}|{'distance':1000}|{'distance':1001}|{'distance':-1}", "1100")]
        [InlineData("{'type':'Powerup','value':'bomb'}", "{'powerup':'bomb'}|{'powerup':'potion'}", "10")]
        [InlineData("{'type':'Region','value':'sky'}", "{'region':'sky'}|{'region':'sea'}", "10")]
        [InlineData("{'type':'Head','value':'red'}", "{'Head':'red'}|{'Head':'blue'}|{'head':'red'}", "100")]
        [InlineData("{'type':'Friends','value':0}", "{'Friends':0}|{'Friends':1}", "01")]
        [InlineData("{'type':'World','value':1}", "{'world':1}|{'world':2}", "10")]
        [InlineData("{'type':'PotionCombination','value':false}", "{'sameType':false}|{'sameType':true}", "10")]
        [InlineData("{'type':'Upgradable','item':'powerup.timemachine','level':2}", "{'item':'powerup.timemachine','level':1}|{'item':'powerup.timemachine','level':2}|{'item':'powerup.bomb','level':3}", "010")]
        [InlineData("{'type':'OutDistance','value':100}", "{'distance':150}|{'distance':50}|{'distance':100}|{'distance':150}|{'distance':200}|{'distance':50}|R|{'distance':150}", "0001000")]
        [InlineData("{'type':'LessDistanceWithDuration','distance':100,'duration':1}", "{'distance':50}|+3|{'distance':50}|+1|{'distance':100}|{'distance':150}|{'distance':150}|{'distance':50}|+3|{'distance':150}|{'distance':50}|R|+4|{'distance':50}", "001100000")]
        public void MissionConstraintEdges(string constraint, string events, string expected)
        {
            // Set before any frames run, for the '+N' steps that advance time.
            Application.targetFrameRate = 4;
            var c = MissionFactory.MakeConstraint(H(constraint));
            var got = "";
            // 'R' resets the constraint, '+N' runs N frames, and any other entry is checked and
            // appends 1 or 0, so the expected string has one digit per checked entry.
            foreach (var e in events.Split('|'))
            {
                if (e == "R") c.Reset();
                else if (e[0] == '+') EngineLoop.RunFrames(int.Parse(e));
                else got += c.Check(H(e)) ? "1" : "0";
            }
            Assert.Equal(expected, got);
        }
    }
}

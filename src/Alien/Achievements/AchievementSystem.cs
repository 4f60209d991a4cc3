/*
 * Lazily created singleton that holds every achievement by ID. Load builds the set from the
 * bundled definitions named in the constants, then swaps in saved progress whose ID is known and
 * whose description is localized. SendEvent forwards each game event to every achievement,
 * notifies listeners and queues the achievements that complete; callers drain that queue with
 * GetAchievementToSubmit. Achievements set Changed when their progress moves, and SaveStatus
 * writes them all back only in that case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DaldeVel.Manager;
using UnityEngine;

namespace Alien.Achievements
{
	public class AchievementSystem
	{
        private static AchievementSystem singleton;
		
        private Dictionary<String, AbstractAchievement> allAchievements;
		
		/// <summary>
		/// Callbacks run in order for each achievement as it completes; Clear and Reset drop them
		/// all.
		/// </summary>
		private List<Action<AbstractAchievement>> listeners;
		
		private List<AbstractAchievement> achievementsToSubmit;

		private bool changed;

        public static AchievementSystem Singleton {
            get {
                if (singleton == null)
                    singleton = new AchievementSystem();
                return singleton;
            }
        }

		public static bool IsInitialized {
			get {
				return singleton != null;
			}
		}

		
        /// <summary>
        /// Load runs on construction, so creating the singleton reads resources and saved data.
        /// </summary>
        public AchievementSystem() {
			achievementsToSubmit = new List<AbstractAchievement>();
			listeners = new List<Action<AbstractAchievement>>();
            this.Load();
        }

		public Dictionary<String, AbstractAchievement> AllAchievements {
			get {
				// CheckAchievement reads this while Load is still running; the dictionary is
				// already assigned by then, so Load is not re-entered.
				if (this.allAchievements == null) {
					this.Load ();
				}
				return this.allAchievements;
			}
		}

		public bool Changed{
			get {
				return this.changed;
			}
			set {
				this.changed = value;
			}
		}

		public List<Action<AbstractAchievement>> Listeners {
			get {
				return this.listeners;
			}
			set {
				this.listeners = value;
			}
		}
		
		public List<AbstractAchievement> AchievementsToSubmit {
			get {
				return this.achievementsToSubmit;
			}
			set {
				this.achievementsToSubmit = value;
			}
		}

		public Boolean HasAchievementToSubmit {
			get {
				return this.achievementsToSubmit.Count > 0;
			}
		}
		
		public void Clear()
		{
			this.listeners = new List<Action<AbstractAchievement>>();
		}

		public void Reset()
		{
			this.Clear();
		}
		
        public void Load() {
            this.allAchievements = new Dictionary<string, AbstractAchievement>();
            ArrayList achievements = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("achievements", "list");
            for (int i = 0; i < achievements.Count; i++) {
				var name = (String)achievements[i];
				// Each name maps to a JSON TextAsset under Resources; the file name becomes the ID
				// and overrides any "id" inside the file.
				var json = (Resources.Load(string.Format("Data/Achievements/{0}", name)) as TextAsset).text;
                Hashtable filedata = DaldeVel.JSONParser.MiniJsonExtensions.hashtableFromJson(json);
				filedata["id"] = name;
                AbstractAchievement achievement = AchievementFactory.MakeAchievement(filedata);
				allAchievements[achievement.Id] = achievement;
            }
			
            if (DaldeVelLoadSaveManager.Singleton.Contains("currentAchievements", true)) {
                string achievementsObject = DaldeVelLoadSaveManager.Singleton.GetElement<string>("currentAchievements", true);
				ArrayList currentAchievements = DaldeVel.JSONParser.MiniJsonExtensions.arrayListFromJson(achievementsObject);
				foreach (Hashtable achGroup in currentAchievements) {	
					var ach = AchievementFactory.MakeAchievement(achGroup);
					// A saved entry replaces the bundled one only if its ID is already loaded and
					// its description key exists in the current language; other entries are
					// dropped.
					if(CheckAchievement(ach))
					{
		                allAchievements[ach.Id] = ach;
					}
				}	
            }
        }

		/// <summary>
		/// Data may be null; it is taken as an empty table, so the constraints then fail and only
		/// constraint-free achievements can progress.
		/// </summary>
		public void SendEvent(AchievementActionType action, Hashtable data = null){
			if(data == null)
			{
				data = new Hashtable();
			}
			// AbstractAchievement.SendEvent skips completed achievements, so each completion
			// notifies the listeners and is queued once.
			foreach(AbstractAchievement ach in allAchievements.Values)
			{
				var reached = ach.SendEvent(action, data);
				if(reached)
				{
					foreach(Action<AbstractAchievement> a in this.listeners)
					{
						a(ach);
					}
					this.achievementsToSubmit.Add(ach);
				}
			}
		}

		public void SaveStatus()
		{
			// Skips the write when nothing changed; the whole set is serialized as one JSON array
			// under "currentAchievements".
			if(this.Changed)
			{
				ArrayList arrayList = new ArrayList();
				foreach(AbstractAchievement ach in this.allAchievements.Values)
				{
					arrayList.Add(ach.ToHashtable());
				}
				
				DaldeVelLoadSaveManager.Singleton.SetElement<string>("currentAchievements", DaldeVel.JSONParser.MiniJsonExtensions.toJson(arrayList), true);
				this.Changed = false;
			}
		}
		
		public void RestartLevel()
		{
			foreach(AbstractAchievement ach in this.allAchievements.Values)
			{
				ach.ResetRun();
			}
		}

		public AbstractAchievement GetAchievementToSubmit()
		{
			// Takes the oldest queued achievement; an empty queue throws
			// ArgumentOutOfRangeException, so check HasAchievementToSubmit first.
			AbstractAchievement ach = this.achievementsToSubmit [0];
			this.achievementsToSubmit.RemoveAt (0);
			return ach;
		}

		public void ReportSocialAchievement(AbstractAchievement achievement)
		{
			String achievedID = String.Format("com.lanredex.alienjump.{0}", achievement.ExternalID);

			// Only the external ID is passed to the social facade.
			DaldeVelSagaSocialFacade.FeedAchievement(achievement.ExternalID);
		}

		private bool CheckAchievement(AbstractAchievement Achievement){
			var checkDictionary = this.AllAchievements.ContainsKey(Achievement.Id);
			var checkLocalization = DaldeVelLocalizationManager.Singleton.Language.ContainsElement(Achievement.DescriptionId);
			
			Debug.Log(Achievement.Id + " Valid:" + checkDictionary + " Localized:" + checkLocalization);
			return checkDictionary && checkLocalization;
		}

    }
}

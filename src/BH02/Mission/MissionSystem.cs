/*
 * Keeps the player's three active missions, chosen from a catalogue of mission files, and routes
 * game events to them. The lazily created singleton loads saved missions in its constructor,
 * refills empty slots and saves, and only then computes the head factor that mission targets use.
 * A replacement is picked within a star budget tied to the player's level, with unseen groups and
 * missions preferred, and every mission offered is recorded in a seen list. Progress is saved as
 * JSON only when the Changed flag, raised by missions and by slot changes, is set.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DaldeVel;
using DaldeVel.Manager;
using DaldeVel.Manager.Data;
using DaldeVel.JSONParser;

namespace BH02.Mission
{
	public class MissionSystem
	{
		/// <summary>
		/// Pairs a candidate mission with a score used only while ranking replacements.
		/// </summary>
		private class WeightedMission
		{
			public int Weight;
			public AbstractMission Mission;

			public WeightedMission (int weight, AbstractMission mission)
			{
				Weight = weight;
				this.Mission = mission;
			}
		}

		private static MissionSystem singleton;
		private List<AbstractMission> currentMissions;
		private List<AbstractMission> allMissions;
		private List<Action < AbstractMission>> listeners;
		
		private bool changed;
		private float currentHeadFactor;

		public MissionSystem ()
		{
			listeners = new List<Action<AbstractMission>> ();
			currentMissions = new List<AbstractMission> ();
			Load ();
		}

		public static MissionSystem Singleton {
			get {
				if (singleton == null) {
					singleton = new MissionSystem ();
					// Runs after construction finishes, so the singleton already exists when
					// missions are told of the head change.
					singleton.UpdateHeadFactor ();
				}
				return singleton;
			}
		}

		public static bool IsInitialized {
			get {
				return singleton != null;
			}
		}

		public List<AbstractMission> CurrentMissions {
			get {
				return currentMissions;
			}
			set {
				currentMissions = value;
			}
		}
		
		public List<AbstractMission> AllMissions {
			get {
				if (allMissions == null) {
					allMissions = new List<AbstractMission> ();
					// Built once, on first use, from the "missions" constant list; each id names a
					// JSON file under Resources at Data/Missions, and the id is stored into the
					// parsed table before the factory sees it.
					ArrayList json = DaldeVelConstantsManager.Singleton.GetElement<ArrayList> ("missions", "list");
					foreach (string missionId in json) {
						Hashtable missionData = 
					 (Resources.Load (string.Format ("Data/Missions/{0}", missionId)) as TextAsset)
						.text.hashtableFromJson ();
						missionData ["id"] = missionId;
						AbstractMission mission = MissionFactory.MakeMission (missionData);
						allMissions.Add (mission);
					}
				}
				return allMissions;
			}
		}
		
		public HashSet<string> MissionsSeen {
			get {
				HashSet<string> missionSeen = new HashSet<string> ();
				// Read fresh from saved data on every access, so callers that add to it must write
				// it back, as MarkMission does.
				if (DaldeVelLoadSaveManager.Singleton.Contains ("missionseen", true)) {
					ArrayList json = DaldeVelLoadSaveManager.Singleton.GetElement<string> ("missionseen", true).arrayListFromJson ();
					foreach (string missionId in json) {
						missionSeen.Add (missionId);
					}
				}
				return missionSeen;
			}
		}

		/// <summary>
		/// Gets the group seen.
		/// </summary>
		/// <value>The group seen.</value>
		public HashSet<string> GroupSeen {
			// A group id is the text before the first slash of a seen mission id, or the whole id
			// when it has no slash, e.g. "run/3" gives "run".
			get {
				HashSet<string> groupSeen = new HashSet<string> ();
				foreach (var missionId in MissionsSeen) {
					var groupId = missionId;
					var tokens = missionId.Split ('/');
					if (tokens.Length > 1) {
						groupId = tokens [0];
					}
					groupSeen.Add (groupId);
				}
				return groupSeen;
			}
		}
		
		public bool Changed {
			get {
				return changed;
			}
			set {
				changed = value;
			}
		}
		
		public float CurrentHeadFactor {
			get {
				return currentHeadFactor;
			}
			set {
				currentHeadFactor = value;
			}
		}

		public List<Action<AbstractMission>> Listeners {
			get {
				return listeners;
			}
			set {
				listeners = value;
			}
		}

		public void Clear ()
		{
            listeners = new List<Action<AbstractMission>>();
			currentMissions = new List<AbstractMission> ();
		}
		
		public void Reset ()
		{
			Clear ();
			Load ();
		}
		
		public bool IsHandling (MissionActionType action, Hashtable data = null)
		{
			bool isHandling = false;
			foreach (AbstractMission mission in currentMissions) {
				// The |= keeps asking every mission instead of stopping at the first one that
				// handles the action.
				isHandling |= mission.IsHandling (action, data);
			}
			return isHandling;
		}
		
		public void SendEvent (MissionActionType action, Hashtable data = null)
		{
			if(data == null)
			{
				// Missions receive an empty table instead of null, so their key lookups need no
				// null check.
				data = new Hashtable();
			}
			foreach (AbstractMission mission in currentMissions) {
				bool hasHandled = mission.SendEvent (action, data);
				if(hasHandled)
				{
					// Listeners are told once for each mission that handled the event, and they
					// receive that mission.
					foreach (Action<AbstractMission> listener in listeners) {
						listener (mission);
					}
				}
			}
		}

		public void SaveStatus ()
		{
			// Writes nothing unless something raised Changed, and the flag is cleared after the
			// write.
			if (Changed) {
				var data = new ArrayList ();
				foreach (AbstractMission mission in CurrentMissions) {
					data.Add (mission.ToHashtable ());
				}
				DaldeVelLoadSaveManager.Singleton.SetElement<string> ("currentMissions", data.toJson (), true);
                Changed = false;
			}
		}

		public void ResetRun ()
		{
			foreach (AbstractMission mission in currentMissions) {
				mission.ResetRun ();
			}
		}

		/// <summary>
		/// Changes the mission.
		/// </summary>
		/// <returns>The mission.</returns>
		/// <param name="mission">Mission.</param>
		public AbstractMission ChangeMission (AbstractMission mission)
		{
			// The slot keeps its index, and it holds the same mission afterwards when no candidate
			// fits the budget.
			var missionIndex = currentMissions.IndexOf (mission);
			SetNextMission (missionIndex);
			return CurrentMissions [missionIndex];
		}

		private void Load ()
		{
            currentMissions.Clear();

			if (DaldeVelLoadSaveManager.Singleton.Contains ("currentMissions", true)) {
				var currentMissionsDatas = DaldeVelLoadSaveManager.Singleton.GetElement<string> ("currentMissions", true).arrayListFromJson ();
                foreach (Hashtable data in currentMissionsDatas)
                {
                    var mission = MissionFactory.MakeMission (data);
                    // A restored mission is kept only if its id is still in the catalogue and its
                    // description exists in the current language; dropped missions leave slots
                    // that are refilled below.
                    var missionExist = AllMissions.Find (m => m.Id.Equals (mission.Id)) != null;
                    if (missionExist) {
                        mission = mission.RefreshData();
                        if (CheckMission(mission))
                        {
                            currentMissions.Add(mission);
                        }
                    }
                }
				// Tops the list up to three slots after the saved ones.
				for (int i = currentMissions.Count; i < 3; i++) {
					SetNextMission (i);
				}
			} else {
				for (int i = 0; i < 3; i++) {
					SetNextMission (i);
				}
			}

			// Saves at once so the slots filled here persist; it writes only if a slot changed.
			SaveStatus ();
		}

        private bool CheckMission(AbstractMission mission)
        {
            var missionExist = AllMissions.Find(m => m.Id.Equals(mission.Id)) != null;
            var missionHasText = DaldeVelLocalizationManager.Singleton.Language.ContainsElement(mission.DescriptionId);
            return missionExist && missionHasText;
        }

        private void SetNextMission (int index)
        {
            AbstractMission lastMission = null;
            if (currentMissions.Count > index)
            {
                lastMission = currentMissions[index];
            }
			var nextMission = GetNextMission (lastMission);
			// With no candidate the slot keeps its mission, or stays empty.
			if (nextMission == null) {
				return;
			}
			// The slot gets a clone, not the catalogue entry itself, and the id is marked seen
			// before it enters the slot.
			var newMission = (AbstractMission)nextMission.Clone ();
			MarkMission (newMission);
            if (currentMissions.Count > index)
            {
                currentMissions.RemoveAt(index);
            }
			currentMissions.Insert (index, newMission);
            changed = true;
        }
		
		private AbstractMission GetNextMission (AbstractMission lastMission)
		{
			int currentLevel = DaldeVelLoadSaveManager.Singleton.GetRPGLevel ();
			int missionTotalPowerLevel = DaldeVelConstantsManager.Singleton.GetElement<int> ("rpg", string.Format ("levels.{0}.missionSumStars", currentLevel));

			int sumOfConstraintsLevel = 0;
			foreach (var m in currentMissions) {
				sumOfConstraintsLevel += m.Stars;
			}

			// The star budget is the level's total minus the stars held by the other slots, with
			// each empty slot below three counted as 1. E.g. with a total of 9 and slots of 2, 3
			// and 4 stars, replacing the 3-star one leaves 9 - (9 - 3) = 3. Filling a third slot
			// next to 2 and 3 stars gives a sum of 5 + 1 - 1 = 5 and a budget of 4.
			sumOfConstraintsLevel += Mathf.Max(3 - currentMissions.Count, 0);
			if (lastMission != null) {
				sumOfConstraintsLevel -= lastMission.Stars;			
			} else {
				sumOfConstraintsLevel -= 1;
			}

			var maxStars = missionTotalPowerLevel - sumOfConstraintsLevel;
			// A budget below 1 is raised to 1 so one-star missions stay eligible.
			if (maxStars < 1) {
				maxStars = 1;
				Debug.LogWarning("The constraints for next mission are wrong");
			}
			var missions = SortAndFilterMissions (maxStars);

			return SelectNextMission (missions);
		}
		
		public void MarkMission (AbstractMission mission)
		{
			var missionsSeen = MissionsSeen;
			missionsSeen.Add (mission.Id);
			var missionSeenJson = new ArrayList ();
			foreach (string id in missionsSeen) {
				missionSeenJson.Add (id);
			}
			DaldeVelLoadSaveManager.Singleton.SetElement<string> ("missionseen", missionSeenJson.toJson (), true);
		}
		
		public void UpdateHeadFactor ()
		{ 
			string headID = string.Empty;
			if (DaldeVelLoadSaveManager.Singleton.Contains ("head.equipped", true)) {
				headID = DaldeVelLoadSaveManager.Singleton.GetElement<string> ("head.equipped", true);
			}
			if (!string.IsNullOrEmpty (headID)) {
				DaldeVelStoreItem item = DaldeVelStoreManager.Singleton.GetItemLocalData ("head." + headID);
				// Only heads whose special type is "mission" lower targets: a multiplier of 20
				// gives a factor of 0.8. Any other head, or none equipped, gives 1.
				if (item.SpecialType == ("mission")) {
					currentHeadFactor = (1.0f - item.SpecialMultiplier / 100f);
				} else {
					currentHeadFactor = 1.0f;
				}
 			} else {
				currentHeadFactor = 1.0f;
			}

			// Missions are told after the factor changes, so those whose lowered target is already
			// reached can complete.
			foreach (AbstractMission mission in currentMissions) {
				mission.HandleHeadChange ();
			}
		}

		private List<AbstractMission> SortAndFilterMissions (int maxStars)
		{
			int currentLevel = DaldeVelLoadSaveManager.Singleton.GetRPGLevel ();
			List<AbstractMission> filterMissions = new List<AbstractMission> ();
			var hasHeadConstraint = false;
			var hasSocialMission = false;
			// The current list still holds the mission being replaced, so its group is excluded
			// and its head or social status counts against candidates.
			foreach (var m in CurrentMissions) {
				if (m.HasHeadConstraint) {
					hasHeadConstraint = true;
				}
				if (m.IsSocial) {
					hasSocialMission = true;
				}
			}
			// A candidate must come from a group that no current mission has, fit the star budget
			// and the player's level range, not be a second head-constraint or social mission, and
			// pass IsConstraintsPossible.
			foreach (AbstractMission mission in AllMissions) {
				if (IsNotFromGroupCurrentMission(mission.GroupID) &&
						mission.Stars <= maxStars &&
						mission.LevelRequired <= currentLevel &&
						mission.LevelMax >= currentLevel) {
					if ((!mission.HasHeadConstraint) || (!hasHeadConstraint)) {
						if (mission.IsConstraintsPossible) {
							if (!(hasSocialMission && mission.IsSocial)) {
								filterMissions.Add (mission);
							}
						}
					}
				}
			}

			var weightedMissions = new List<WeightedMission> ();
			foreach (AbstractMission mission in filterMissions) {
				weightedMissions.Add (new WeightedMission (0, mission));
			}
			var groupsSeen = GroupSeen;
			var missionsSeen = MissionsSeen;
			var currentHasHeadConstraint = false;
			var newGroup = false;
			var newMission = false;

			int weightOfHead = 100;
			int weightOfGroup = 50;
			int weightOfMission = 25;

			// The weights are 100 for a head-constraint mission from an unseen group, 50 for an
			// unseen group and 25 for an unseen mission, so a new head mission in a new group
			// scores 175 and a seen mission in a seen group scores 0.
			foreach (var m in weightedMissions) {
				currentHasHeadConstraint = m.Mission.HasHeadConstraint;
				newGroup = !(groupsSeen.Contains (m.Mission.GroupID));
				newMission = !(missionsSeen.Contains (m.Mission.Id));
				if (currentHasHeadConstraint && newGroup) {
					m.Weight += weightOfHead;
				}
				if (newGroup) {
					m.Weight += weightOfGroup;
				}
				if (newMission) {
					m.Weight += weightOfMission;
				}
			}

			// The ascending sort puts the highest weight last; every mission sharing that weight
			// is returned, and an empty filter returns an empty list.
			weightedMissions.Sort ((x, y) => x.Weight - y.Weight);

			var bestChoiceMissions = new List<AbstractMission> ();
			if (weightedMissions.Count > 0) {
				int bestChoiceWeight = weightedMissions [weightedMissions.Count - 1].Weight;
				var bestMissions = weightedMissions.FindAll (m => {return m.Weight == bestChoiceWeight;});
				foreach (var bestMission in bestMissions) {
					bestChoiceMissions.Add (bestMission.Mission);
				}
			}

			return bestChoiceMissions;
		}

		private bool IsNotACurrentMission (string id)
		{
			bool isNotACurrentMission = true;
			foreach (AbstractMission mission in currentMissions) {
				isNotACurrentMission &= !mission.Id.Equals (id);
			}
			return isNotACurrentMission;
		}

		private bool IsNotFromGroupCurrentMission (string groupID)
		{
			bool isNotFromGroupCurrentMission = true;
			foreach (AbstractMission mission in currentMissions) {
				// True only when no current mission shares this group.
				isNotFromGroupCurrentMission &= !mission.GroupID.Equals (groupID);
			}
			return isNotFromGroupCurrentMission;
		}

		/// <summary>
		/// Picks by star weight, or null from an empty list. The roll r is in [0, total) and the first
		/// mission whose running star sum exceeds r wins, e.g. stars 1 and 2: roll 0 picks the
		/// first, rolls 1 and 2 the second. With zero total stars the first is returned.
		/// </summary>
		private AbstractMission SelectNextMission (List<AbstractMission> missions)
		{			
			if (missions.Count == 0) {
				return null;
			}
			int powerLevels = 0;
			foreach (AbstractMission mission in missions) {
				
				powerLevels += mission.Stars;
			}				
			var powerLevel = UnityEngine.Random.Range (0, powerLevels); 
			AbstractMission newMission = missions [0];
			foreach (AbstractMission mission in missions) {
				powerLevel -= mission.Stars;
				if (powerLevel < 0) {
					newMission = mission;
					break;
				}
			}
			return newMission;
		}
	}
}

/*
 * A mission keeps the JSON hashtable it was built from. It reads the action, same-run flag,
 * completion and constraints once in the constructor, and reads every other catalogue field from
 * the table on each access. Events arrive through SendEvent, which passes them to the subclass's
 * HandleEvent only when IsHandling finds the mission incomplete, of the matching action and
 * accepted by every constraint. ResetRun ends a run: it calls HandleReset for incomplete same-run
 * missions and resets every constraint. Clone and RefreshData build new missions through
 * MissionFactory from copied or reloaded tables.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DaldeVel.JSONParser;

namespace BH02.Mission
{
	/// <summary>
	/// Base mission built from its JSON hashtable; the table is kept and ToHashtable writes progress
	/// back into it.
	/// </summary>
	public abstract class AbstractMission : ICloneable
	{
		private Hashtable data;
		private MissionActionType action;
		private bool isComplete;
		private bool isOnTheSameRun;
		private bool hasChangedProgress;
		private float current;
		protected float total;
		private List<IMissionConstraint> constraints = new List<IMissionConstraint>();

		public AbstractMission(Hashtable data)
		{
			this.data = data;
			// GetElement throws KeyNotFoundException when "action" is absent, and Enum.Parse
			// throws ArgumentException for a name that is not a MissionActionType.
			action = (MissionActionType)Enum.Parse(typeof(MissionActionType), data.GetElement<string>("action"));
			// The samerun and complete keys are optional, and a missing one leaves the flag false.
			if(data.ContainsKey("samerun"))
			{
				isOnTheSameRun = data.GetElement<bool>("samerun");
			}
			if(data.ContainsKey("complete"))
			{
				isComplete = data.GetElement<bool>("complete");
			}
			if(data.ContainsKey("constraints"))
			{
				// Each element of the constraints array must be a Hashtable, or the foreach cast
				// throws InvalidCastException.
				foreach(Hashtable constraint in data.GetElement<ArrayList>("constraints"))
				{
					constraints.Add(MissionFactory.MakeConstraint(constraint));
				}
			}
		}

		public string Id {
			get {return data.GetElement<string>("id");}
		}

		public string GroupID {
			// An id "jump/3" gives "jump"; an id without a slash gives the whole id.
			get {return Id.Split('/')[0];}
		}

		public Hashtable Data {
			get {return data;}
		}

		public string DescriptionId {
			get {return data.GetElement<string>("description");}
		}

		public string TexturePath {
			get {return data.GetElement<string>("texture");}
		}

		public int Stars {
			// JSON numbers are parsed as doubles, so GetElement converts them, for example 3.0
			// becomes 3.
			get {return data.GetElement<int>("stars");}
		}

		public int LevelRequired {
			get {return data.GetElement<int>("levelRequired");}
		}

		public int LevelMax {
			get {return data.GetElement<int>("levelMax");}
		}

		public virtual bool IsComplete {
			get {return isComplete;}
			set {isComplete = value;}
		}

		public float Current {
			get {return current;}
			set {current = value;}
		}

		public virtual float Total {
			get {return total;}
			set {total = value;}
		}

		public virtual float CurrentProgress {
			// With Total 0 the float division yields NaN when Current is 0, and infinity
			// otherwise.
			get {return Current/Total;}
		}

		public bool HasChangedProgress {
			get {return hasChangedProgress;}
			set {hasChangedProgress = value;}
		}

		/// <summary>
		/// Progress of such a mission only counts within one run: ResetRun clears it.
		/// </summary>
		public bool IsOnTheSameRun {
			get {return isOnTheSameRun;}
		}

		public bool HasHeadConstraint {
			get {return constraints.Exists(c => c is HeadMissionConstraint);}
		}

		public bool IsSocial {
			get {return constraints.Exists(c => c is HasFriendsConstaints);}
		}

		public bool IsConstraintsPossible {
			get {return constraints.TrueForAll(c => c.IsPossible);}
		}

		public string GetDescription()
		{
			// Total fills the {0} placeholder of the localized text, for example 10 in "Jump {0}
			// times".
			return string.Format(DescriptionId.Localize(), Total);
		}

		public virtual bool HandleEvent(MissionActionType action, Hashtable data)
		{
			return false;
		}

		public virtual void HandleHeadChange()
		{
		}

		public virtual void HandleReset()
		{
		}

		public virtual Hashtable ToHashtable()
		{
			// The constructor's table is changed in place and returned, so callers share it. Only
			// the complete flag is written here.
			data["complete"] = IsComplete;
			return data;
		}

		/// <summary>
		/// An incomplete mission of this action whose constraints all pass (each one is checked).
		/// </summary>
		public bool IsHandling(MissionActionType action, Hashtable data)
		{
			// Because &= does not short-circuit, every constraint's Check runs even for complete
			// missions and for events of other actions.
			bool ok = !IsComplete && this.action == action;
			foreach(IMissionConstraint constraint in constraints)
			{
				ok &= constraint.Check(data);
			}
			return ok;
		}

		public bool SendEvent(MissionActionType action, Hashtable data)
		{
			if(IsHandling(action, data))
			{
				return HandleEvent(action, data);
			}
			return false;
		}

		public void ResetRun()
		{
			// Completed same-run missions keep their progress, and constraints reset in either
			// case.
			if(isOnTheSameRun && !IsComplete)
			{
				HandleReset();
			}
			foreach(IMissionConstraint constraint in constraints)
			{
				constraint.Reset();
			}
		}

		public object Clone()
		{
			// The JSON round trip deep-copies the table, so the clone shares no nested constraint
			// tables. Its numbers come back as doubles.
			var clone = data.toJson().hashtableFromJson();
			clone["complete"] = false;
			clone["current"] = 0;
			return MissionFactory.MakeMission(clone);
		}

		/// <summary>
		/// The catalogue data of this id with this mission's progress. It reads the data file, not
		/// MissionSystem.Singleton, as MissionSystem's constructor calls it.
		/// </summary>
		public AbstractMission RefreshData()
		{
			// If the file is missing, Resources.Load gives null and reading .text throws
			// NullReferenceException.
			var fresh = (Resources.Load(string.Format("Data/Missions/{0}", Id)) as TextAsset).text.hashtableFromJson();
			// This mission's id, progress and completion override whatever the file holds.
			fresh["id"] = Id;
			fresh["current"] = Current;
			fresh["complete"] = IsComplete;
			return MissionFactory.MakeMission(fresh);
		}
	}
}

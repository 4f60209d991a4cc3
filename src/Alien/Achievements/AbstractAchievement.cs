/*
 * Base achievement built from a parsed JSON table: the constructor copies optional keys into
 * fields and turns each constraint entry into an object through AchievementFactory. SendEvent is
 * the entry point; it ignores completed achievements and other actions, requires all constraints
 * to pass, then calls HandleEvent, which subclasses override to track progress. ResetRun clears
 * per-run progress, and ToHashtable and Clone turn the achievement back into table form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DaldeVel.Manager;
using UnityEngine;
namespace Alien.Achievements
{
	public abstract class AbstractAchievement: ICloneable
	{
		private string id;
		
		private AchievementActionType action;
		
		private String texture;
		
		private String description;
		
		private Boolean isComplete;
		
		private Boolean isOnTheSameLevel;
		
		private List<IAchievementConstraint> constraints;
		
		private String externalID;

		/// <summary>
		/// Kept so ToHashtable writes back the same table, which preserves keys this class never
		/// reads.
		/// </summary>
		private Hashtable data;

		public AbstractAchievement(Hashtable data)
		{
			this.data = data;
			this.constraints = new List<IAchievementConstraint>();
			// Each key is optional; an absent key leaves its field at the default value.
			if (data.ContainsKey ("id")){
				this.id = data.GetElement<String> ("id");
			}
			if (data.ContainsKey ("action")){
				this.action = (AchievementActionType) Enum.Parse (typeof(AchievementActionType), data.GetElement<String> ("action"));
			}
			if (data.ContainsKey ("texture")){
				this.texture = data.GetElement<String> ("texture");
			}
			if (data.ContainsKey ("description")){
				this.description = data.GetElement<String> ("description");
			}
			if (data.ContainsKey ("samelevel")){
				this.isOnTheSameLevel = data.GetElement<Boolean> ("samelevel");
			}
			if (data.ContainsKey ("complete")){
				this.isComplete = data.GetElement<Boolean> ("complete");
			}
			if (data.ContainsKey ("external_id")){
				this.externalID = data.GetElement<String> ("external_id");
			} 
			// An absent key means no constraints; each entry must be a Hashtable, or the foreach
			// cast throws.
			ArrayList constraints = new ArrayList();
			if (data.ContainsKey ("constraints")) {
				constraints = data.GetElement<ArrayList> ("constraints");
			}
			foreach(Hashtable constraint in constraints){
				this.constraints.Add(AchievementFactory.MakeConstraint(constraint));
			} 
		}
		
		public string Id{
			get{
				return this.id;
			}
			set {
				this.id = value;
			}
		}
		
		/// <summary>
		/// Text before the first '/', e.g. "a/b" gives "a"; an ID without '/' gives the whole ID.
		/// </summary>
		public string GroupID {
			get{
				return this.id.Split('/')[0];
			}
		}
		
		/// <summary>
		/// Second '/'-separated segment; an ID with no '/' throws IndexOutOfRangeException.
		/// </summary>
		public string ElementID {
			get{
				return this.id.Split('/')[1];
			}
		}
		
		public AchievementActionType Action{
			get{
				return this.action;
			}
			
			set{
				this.action = value;
			}
		}
		
		public virtual Boolean IsComplete {
			get{
				return this.isComplete;
			}
			set{
				this.isComplete = value;
			}
		}

		public String DescriptionId{
			get {
				return this.description;
			}
		}
		
		public virtual String Description {
			get {
				return this.description;
			}
		}
		
		public String TexturePath {
			get {		
				return string.Format("Content/Achievement/{0}", this.texture);
			}
		}
		
		public Texture Texture {
			get {
				return (Resources.Load(this.TexturePath) as Texture);
			}
		}
		
		public Boolean IsOnTheSameLevel{
			get {
				return this.isOnTheSameLevel;
			}
			set{
				this.isOnTheSameLevel = value;
			}
		}
		
		
		public List<IAchievementConstraint> Constraints {
			get {
				return this.constraints;
			}
			set {
				this.constraints = value;
			}
		}
		
		public String ExternalID{
			get {
				return this.externalID;
			}
			set {
				this.externalID = value;
			}
		}

		public Hashtable Data{
			get {
				return this.data;
			}
			set {
				data = value;
			}
		}
		
		public Boolean SendEvent(AchievementActionType action, Hashtable data)
		{

			// Returns HandleEvent's result, which the subclasses set to their IsComplete, so true
			// means this event finished the achievement.
			if (!this.IsComplete && this.Action == action && this.CheckConstraints(data)) {
				return this.HandleEvent (action, data);
			}
			return false;
		}
		
		public void ResetRun()
		{
			// Only unfinished same-level achievements lose progress on restart; constraints are
			// reset either way.
			if (this.isOnTheSameLevel && !this.isComplete) {
				this.HandleReset ();
			}
			foreach (IAchievementConstraint a in this.constraints) {
				a.Reset ();
			}
		}
		
		public virtual Boolean HandleEvent(AchievementActionType action, Hashtable data)
		{
			return false;
		}
		
		public virtual void HandleReset()
		{}
		
		public Boolean CheckConstraints(Hashtable data)
		{
			// The &= still checks every constraint after one fails; an empty list passes.
			Boolean ok = true;
			foreach (IAchievementConstraint a in this.Constraints) {
				ok &= a.Check (data);
			}
			return ok;
		}
		
		public override string ToString ()
		{
			return string.Format ("[Id={0}, Action={1}, Descrip={2}, Constrain={3}, End={4}]", this.Id, this.Action, this.Description, this.Constraints, this.IsComplete);
		}

		public virtual Hashtable ToHashtable()
		{
			this.data["complete"] = this.isComplete;
			return data;
		}

		public object Clone()
		{
			// A JSON round trip deep-copies the table, so resetting complete and current leaves
			// the original achievement untouched.
			var ag = DaldeVel.JSONParser.MiniJsonExtensions.hashtableFromJson(DaldeVel.JSONParser.MiniJsonExtensions.toJson(data));
			ag["complete"] = false;
			ag["current"] = 0;

			return AchievementFactory.MakeAchievement(ag);
		}
	}
}

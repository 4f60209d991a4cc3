/*
 * Defines a mission that adds amounts read from event data under a configured key until a target
 * is reached, then clamps and completes, and writes its amount back into its data for saving.
 */
using UnityEngine;
using System.Collections;
using DaldeVel;
using DaldeVel.Manager;

namespace BH02.Mission
{
	public class ProgressMission : AbstractMission
	{
		private string progressType;

		public ProgressMission(Hashtable data) : base(data)
		{
			if(data.ContainsKey("current"))
			{
				Current = data.GetElement<float>("current");
			}
			if(data.ContainsKey("total"))
			{
				Total = data.GetElement<float>("total");
			}
			if(data.ContainsKey("progressType"))
			{
				progressType = data.GetElement<string>("progressType");
			}
		}

		public override float CurrentProgress {
			// The fraction done, e.g. 120 of 500 gives 0.24.
			get {return Current/Total;}
		}
		
		public override bool IsComplete {
			set {
				base.IsComplete = value;
				if(value)
				{
					Current = Total;
				}
			}
		}
		
		public override bool HandleEvent(MissionActionType action, Hashtable data)
		{
			string name = progressType.ToString();
			// Events lacking the key are ignored and return false.
			if(data.ContainsKey(name))
			{
				Current += data.GetElement<float>(name);
				HasChangedProgress = true;
				MissionSystem.Singleton.Changed = true;
				// With a target of 500 and 480 done, an event of 50 reaches 530, which is clamped
				// to 500 and completes the mission.
				if(Current >= Total)
				{
					Current = Total;
					IsComplete = true; 
				}
				return true;
			}
			return false;
		}

        public override void HandleReset()
        {
            Current = 0;
            HasChangedProgress = false;
        }
		
		public override void HandleHeadChange ()
		{
			if(Current >= Total && !IsOnTheSameRun)
			{
				Current = Total;
				IsComplete = true;
				MissionSystem.Singleton.Changed = true;
			}
		}
		
		public override string ToString()
		{
			return string.Format("[Desc={0}, Current={2}, Final={3}, End={1}]", 
								 GetDescription(), 
								 IsComplete, 
								 Current, 
								 Total);
		}
		
		public override Hashtable ToHashtable()
		{
			Data["current"] = Current;
			return base.ToHashtable();
		}
	}
}

/*
 * Defines a mission that counts handled events one by one toward a whole-number target, completes
 * and clamps when the target is reached, and writes its count back into its data for saving.
 */
using UnityEngine;
using System.Collections;

using DaldeVel;
using DaldeVel.Manager;

namespace BH02.Mission
{
    public class CountElementMission : AbstractMission
    {
		public CountElementMission(Hashtable data) : base(data)
		{
			if(data.ContainsKey("current"))
			{
				Current = data.GetElement<int>("current");
			}
			if(data.ContainsKey("total"))
			{
				Total = data.GetElement<int>("total");
			}
		}
		
		/// <summary>
		/// Setting completion to true also fills the count to the target, so a mission completed by
		/// other code shows full progress.
		/// </summary>
		public override bool IsComplete {
			set {
				base.IsComplete = value;
				if(value)
				{
					Current = Total;
				}
			}
		}
		
		public override float Total {
			get {
				// Rounds the stored target up and keeps it at least 1, e.g. 2.5 becomes 3 and 0
				// becomes 1.
				return Mathf.Max(Mathf.CeilToInt(base.Total), 1);
			}
		}
		
		public override bool HandleEvent(MissionActionType action, Hashtable data)
		{
			// Each call adds exactly one; the action and the data are not read.
			Current = Current + 1;
			HasChangedProgress = true;
			MissionSystem.Singleton.Changed = true;
			if(Current >= Total)
			{
				Current = Total;
				IsComplete = true;
			}
			return true;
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
		
        public override void HandleReset()
        {
            Current = 0;
            HasChangedProgress = false;
        }
		
        public override string ToString()
        {
            return string.Format("[Desc={0}, Current={2}, Final={3},  End={1}]",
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

/*
 * Defines the constraint types that a mission checks against event data. Each reads its threshold
 * or target from a configuration table in its constructor, and Check compares it with one key of
 * the event table, returning false when the table is null or lacks that key. Some constraints keep
 * state between calls (a raised distance threshold, an inside flag, a start time), and Reset
 * clears part of it. IsPossible lets a constraint rule its mission out before it is offered. Only
 * DistanceMissionConstraint reports a progress value; the rest return 0.
 */
using UnityEngine;
using System;
using System.Collections;
using DaldeVel;
using DaldeVel.Manager;
using DaldeVel.Manager.Data;

namespace BH02.Mission
{
	/// <summary>
	/// Base for all constraints; IsPossible defaults to true, so only overriding types can rule a
	/// mission out.
	/// </summary>
	public abstract class IMissionConstraint
	{
		public abstract bool Check (Hashtable data);
		public abstract void Reset ();
		public abstract float GetProgress ();
		
		public virtual bool IsPossible
		{
			get { return true; }
		}
	}

	public class HeightMissionConstraint : IMissionConstraint
	{
		private float height;
		
		public HeightMissionConstraint(Hashtable data)
		{
			height = data.GetElement<float>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("height"))
			{
				float height = data.GetElement<float>("height");
				// Passes only strictly above the configured height; an equal height fails.
				return height > this.height;
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	public class DistanceMissionConstraint : IMissionConstraint
	{
		private float currentEventDistance;
		private float distance;
		
		public DistanceMissionConstraint(Hashtable data)
		{
			distance = data.GetElement<float>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("distance"))
			{
				float distance = data.GetElement<float>("distance");
				// The latest reported distance is kept for GetProgress whether or not the check
				// passes.
				currentEventDistance = distance;
				// A met threshold is raised to the reported distance, so the next pass needs at
				// least that far: with a threshold of 100, a report of 120 passes and makes the
				// threshold 120, and a later 110 fails.
				if(distance >= this.distance)
				{
					this.distance = distance;
				}
				return (distance >= this.distance);
			}
			return false;
		}
		
		public override void Reset ()
		{
			currentEventDistance = 0;
		}
		
		public override float GetProgress()
		{
			return currentEventDistance;
		}
	}
	
	public class LessDistanceMissionConstraint : IMissionConstraint
	{
		private float distance;

		public LessDistanceMissionConstraint(Hashtable data)
		{
			distance = data.GetElement<float>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("distance"))
			{
				float distance = data.GetElement<float>("distance");
				// Passes when the distance is at most the configured value, equal included.
				return distance <= this.distance;
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	
	public class OutDistanceMissionConstraint : IMissionConstraint
	{
		private float distance;
		private bool inside;
		
		public OutDistanceMissionConstraint(Hashtable data)
		{
			distance = data.GetElement<float>("value");
			
		}
		
		/// <summary>
		/// Passes only on the report that leaves the area: with a value of 50, reports of 40 then
		/// 60 give false then true, and a further 70 gives false because the inside flag was
		/// already cleared.
		/// </summary>
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("distance"))
			{
				float distance = data.GetElement<float>("distance");
				if(distance <= this.distance)
				{
		 			inside = true;
				}
				else 
				{
					bool wasInside = inside;
					inside = false;
					return wasInside;
				}
			}
			return false;
		}
		
		public override void Reset ()
		{
			inside = false;
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	public class LessDistanceWithDurationMissionConstraint : IMissionConstraint
	{
		private float distance;
		private float duration;
		private float startTime;
		private bool inside;
		
		public LessDistanceWithDurationMissionConstraint(Hashtable data)
		{
			distance= data.GetElement<float>("distance");
			duration= data.GetElement<float>("duration");
		}
		
		/// <summary>
		/// Measures how long the distance stays at or below the limit. The timer starts on the
		/// first report inside, and a report while inside passes once the time since then reaches
		/// the duration. The first report outside passes only if that time had been reached, e.g.
		/// with a limit of 10 and a duration of 3 s, inside from 0 s and outside at 4 s gives true.
		/// </summary>
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("distance"))
			{
				float cdistance = data.GetElement<float>("distance");
				// Computed before the inside branch can restart the timer, so the leaving report
				// measures the stay that just ended.
				float time = Time.time-startTime;
				if(cdistance <= this.distance)
				{
					if(!inside)
					{
						startTime = Time.time;
						inside = true;
					}
					time = Time.time-startTime;
					return time >= duration;
				}
				else {
					bool wasInside = inside;
					inside = false;
					if(wasInside)
					{
						return time >= duration;
					}
				}
			}
			return false;
		}
		
		public override void Reset ()
		{
			inside = false;
			startTime = Time.time;
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	
	public class TimeMissionConstraint : IMissionConstraint
	{
		private float time;
		
		public TimeMissionConstraint(Hashtable data)
		{
			time = data.GetElement<float>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("duration"))
			{
				float timeValue = data.GetElement<float>("duration");
				// The reported duration must strictly exceed the configured time.
				return timeValue > this.time;
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	public class PowerupMissionConstraint : IMissionConstraint
	{
		private string powerup;
		
		public PowerupMissionConstraint(Hashtable data)
		{
			powerup = data.GetElement<string>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("powerup"))
			{
				string powerupValue = data.GetElement<string>("powerup");
				// Compared with ordinal, case-sensitive equality against the configured power-up.
				return powerupValue.Equals(powerup);
				
			}
			return false;		
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}

	public class DistanceIntervalMissionConstraint : IMissionConstraint
	{
		private float begin;
		private float end;

		public DistanceIntervalMissionConstraint(Hashtable data)
		{
			begin = data.GetElement<float>("begin");
			end = data.GetElement<float>("end");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("distance"))
			{
				float distance = data.GetElement<float>("distance");
				// Both ends are inclusive: with a begin of 100 and an end of 200, distances of 100
				// and 200 pass and 201 fails.
				return (distance >= begin) && (distance <= end);
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	public class RegionMissionConstraint : IMissionConstraint
	{
		private string region;
		
		public RegionMissionConstraint(Hashtable data)
		{
			region = data.GetElement<string>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("region"))
			{
				string eventValue = data.GetElement<string>("region");
				return region.Equals(eventValue);
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	public class HeadMissionConstraint : IMissionConstraint
	{
		private string head;
		
		public HeadMissionConstraint(Hashtable data)
		{
			head = data.GetElement<string>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			// The event key is capitalized here, as in the friends constraint.
			if(data != null && data.ContainsKey("Head"))
			{
				string head = data.GetElement<string>("Head");
				return this.head.Equals(head);
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	public class HasFriendsConstaints : IMissionConstraint
	{
		public int friends;
		
		public HasFriendsConstaints(Hashtable data)
		{
			friends = data.GetElement<int>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("Friends"))
			{
				int friendCount = data.GetElement<int>("Friends");
				// Needs strictly more friends than configured: with 3, a count of 3 fails and 4
				// passes.
				return friendCount > this.friends;
			}
			return false;

		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	public class UpgradableConstraints : IMissionConstraint
	{
		public string itemID;
		public int itemLevel;
		
		private DaldeVelStoreItem storeItem;
		
		public UpgradableConstraints(Hashtable data)
		{
			itemID = data.GetElement<string>("item");
			// The store item is looked up once, at construction, and IsPossible reads its current
			// level later.
			storeItem = DaldeVelStoreManager.Singleton.GetItemLocalData(itemID);
			itemLevel = data.GetElement<int>("level");
		}
		
		public override bool IsPossible {
			get {
                // Possible only while the player's item is below the required level, so a mission
                // asking for an upgrade already made is not offered.
                return storeItem.CurrentLevel < itemLevel;
			}
		}
			
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("item") && data.ContainsKey("level"))
			{
				string item = data.GetElement<string>("item");
				int level = data.GetElement<int>("level");
				// Passes when the event names the same item at the required level or higher.
				return item.Equals(itemID) && (level >= itemLevel);
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}
	}
	
	public class PotionCombinationConstraints : IMissionConstraint
	{
		private bool sameType;

		public PotionCombinationConstraints(Hashtable data)
		{
			sameType = data.GetElement<bool>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("sameType"))
			{
				bool sameType = data.GetElement<bool>("sameType");
				// Passes when the event's sameType flag equals the configured flag, so either true
				// or false can be required.
				return this.sameType == sameType;
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}		
	}
	
	public class WorldConstraint : IMissionConstraint
	{
		private int world;
		
		public WorldConstraint(Hashtable data)
		{
			world = data.GetElement<int>("value");
		}
		
		public override bool Check (Hashtable data)
		{
			if(data != null && data.ContainsKey("world"))
			{
				int eventWorld = data.GetElement<int>("world");
				return world == eventWorld;
			}
			return false;
		}
		
		public override void Reset ()
		{
			
		}
		
		public override float GetProgress()
		{
			return 0;
		}		
	}
}

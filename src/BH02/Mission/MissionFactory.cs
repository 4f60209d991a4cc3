/*
 * Builds missions and constraints from configuration tables by reading their "type" entry and
 * calling the matching constructor, which then reads its own keys from the same table.
 * MissionSystem uses MakeMission when it loads catalogue and saved missions.
 */
using UnityEngine;
using System;
using System.Collections;
using DaldeVel;
using DaldeVel.Manager;

namespace BH02.Mission
{
	public class MissionFactory
	{
		public static AbstractMission MakeMission(Hashtable data)
		{
			// Mission types are matched as exact strings, and a type string with no case leaves
			// the result null.
			string type = data.GetElement<string>("type");
			AbstractMission mission = null;
			switch(type)
			{
				case "progress":
					mission = new ProgressMission(data);
					break;
				case "count":
					mission = new CountElementMission(data);
					break;
				case "countsingle":
					mission = new CountElementSingleMission(data);
					break;
			}
			return mission;
		}
		
		public static IMissionConstraint MakeConstraint(Hashtable data)
		{
			// Enum.Parse matches member names case-sensitively and throws ArgumentException for a
			// string that names no member, so a bad constraint type fails here instead of
			// returning null.
			MissionConstraintType type = (MissionConstraintType)Enum.Parse(typeof(MissionConstraintType), data.GetElement<string>("type"));
			IMissionConstraint constraint = null;
			// An enum member with no case below yields null.
			switch(type)
			{
				case MissionConstraintType.Height:
					constraint = new HeightMissionConstraint(data);
					break;
				case MissionConstraintType.Distance:
					constraint = new DistanceMissionConstraint(data);
					break;
				case MissionConstraintType.LessDistance:
					constraint = new LessDistanceMissionConstraint(data);
					break;
				// The Duration type is served by the time constraint class, which reads the
				// event's "duration" key.
				case MissionConstraintType.Duration:
					constraint = new TimeMissionConstraint(data);
					break;
				case MissionConstraintType.Powerup:
					constraint = new PowerupMissionConstraint(data);
					break;
				case MissionConstraintType.DistanceInterval:
					constraint = new DistanceIntervalMissionConstraint(data);
					break;
				case MissionConstraintType.Region:
					constraint = new RegionMissionConstraint(data);
					break;
				case MissionConstraintType.Head:
					constraint = new HeadMissionConstraint(data);
					break;
				case MissionConstraintType.OutDistance:
					constraint = new OutDistanceMissionConstraint(data);
					break;
				case MissionConstraintType.LessDistanceWithDuration:
					constraint = new LessDistanceWithDurationMissionConstraint(data);
					break;
				case MissionConstraintType.Friends:
					constraint = new HasFriendsConstaints(data);
					break;
				case MissionConstraintType.Upgradable:
					constraint = new UpgradableConstraints(data);
					break;
				case MissionConstraintType.PotionCombination:
					constraint = new PotionCombinationConstraints(data);
					break;
				case MissionConstraintType.World:
					constraint = new WorldConstraint(data);
					break;
			}
			return constraint;
		}
	}
}

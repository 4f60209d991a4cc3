/*
 * Maps the "type" string of a parsed table to a concrete achievement or constraint class; an
 * unknown achievement type yields null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DaldeVel.Manager;

namespace Alien.Achievements
{
	public class AchievementFactory
	{
		private static Dictionary<String, Int32> levels;
		
		public static AbstractAchievement MakeAchievement (Hashtable data)
		{
			var type = data.GetElement<String> ("type");
			AbstractAchievement ach = null;
			// Matching is exact and case-sensitive, e.g. "Progress" matches no case, and null is
			// returned.
			switch (type) {
			case "progress":
				ach = new ProgressAchievement (data);
				break;
			case "count":
				ach = new CountElementAchievement (data);
				break;
			case "countsingle":
				ach = new CountElementSingleAchievement (data);
				break;
			}
			return ach;
		}
		
		public static IAchievementConstraint MakeConstraint (Hashtable data)
		{
			// Unlike MakeAchievement, an unknown name throws from Enum.Parse instead of returning
			// null; a parsed value with no case below still returns null.
			AchievementConstraintType type = (AchievementConstraintType) Enum.Parse (typeof(AchievementConstraintType),data.GetElement<String> ("type"));
			IAchievementConstraint constraint = null;
			switch (type) {
			case AchievementConstraintType.Stars:
				constraint = new TotalStarAchievementConstraint (data);
				break;
			case AchievementConstraintType.BeatWorld:
				constraint = new BeatWorldConstraint (data);
				break;
			case AchievementConstraintType.Levels3Stars:
				constraint = new Total3StarLevelsConstraint (data);
				break;
			case AchievementConstraintType.Magneto:
				constraint = new MagnetoActiveConstraint (data);
				break;
			}
			return constraint;
		}
	}
}

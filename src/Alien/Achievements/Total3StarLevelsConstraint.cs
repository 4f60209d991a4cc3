/*
 * Passes when the event's "3stars" count, read as a float, is at least the configured "value";
 * null data or a missing key fails.
 */
using System;
using System.Collections;

namespace Alien.Achievements
{
	public class Total3StarLevelsConstraint : IAchievementConstraint
	{
		private Int32 levels;
		
		public Total3StarLevelsConstraint (Hashtable data)
		{
			this.levels = data.GetElement<Int32> ("value");
		}

		public Boolean Check (Hashtable data)
		{
			if (data != null) {
				if (data.ContainsKey ("3stars")) {
					Single threeStarLevels = data.GetElement<Single> ("3stars");
					return threeStarLevels >= this.levels;
				}
			}
			return false;
		}
		
		public void Reset()
		{
			
		}
	}
}

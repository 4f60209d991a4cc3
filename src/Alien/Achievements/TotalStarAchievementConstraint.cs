/*
 * Passes when the event's "totalStars" is at least the configured "value", e.g. 45 stars against
 * 40 passes; null data or a missing key fails.
 */
using System;
using System.Collections;

namespace Alien.Achievements
{
	public class TotalStarAchievementConstraint : IAchievementConstraint
	{
		private Int32 stars;
		
		public TotalStarAchievementConstraint (Hashtable data)
		{
			this.stars = data.GetElement<Int32> ("value");
		}

		public Boolean Check (Hashtable data)
		{
			if (data != null) {
				if (data.ContainsKey ("totalStars")) {
					Single totalStars = data.GetElement<Single> ("totalStars");
					return totalStars >= this.stars;
				}
			}
			return false;
		}
		
		public void Reset()
		{
			
		}
	}
}

/*
 * Passes only when the event data names the world this constraint was built with and flags its
 * last level; null data or missing keys fail.
 */
using System;
using System.Collections;

namespace Alien.Achievements
{
	public class BeatWorldConstraint : IAchievementConstraint
	{
		private Int32 world;
		
		public BeatWorldConstraint (Hashtable data)
		{
			this.world = data.GetElement<Int32> ("value");
		}
		
		public Boolean Check (Hashtable data)
		{
			if (data != null) {
				if (data.ContainsKey ("world") && data.ContainsKey ("lastLevel")) {
					int w = data.GetElement<Int32> ("world");
					bool lastLevel = data.GetElement<Boolean> ("lastLevel");
					return w == this.world && lastLevel;
				}
			}
			return false;
		}
		
		public void Reset()
		{
		}
	}
}

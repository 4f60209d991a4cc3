/*
 * Passes only when the event data carries a true "magneto" flag; it keeps no state, so its
 * constructor and Reset do nothing.
 */
using System;
using System.Collections;

namespace Alien.Achievements
{
	public class MagnetoActiveConstraint : IAchievementConstraint
	{
		public MagnetoActiveConstraint (Hashtable data)
		{
		}
		
		public Boolean Check (Hashtable data)
		{
			if (data != null) {
				if (data.ContainsKey ("magneto")) {
					return data.GetElement<Boolean> ("magneto");
				}
			}
			return false;
		}
		
		public void Reset()
		{
			
		}
	}
}

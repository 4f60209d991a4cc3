/*
 * Contract for an achievement condition tested against event data and resettable.
 */
using System;
using System.Collections;

namespace Alien.Achievements
{
	public interface IAchievementConstraint
	{
		Boolean Check (Hashtable data);
		void Reset ();
	}
}

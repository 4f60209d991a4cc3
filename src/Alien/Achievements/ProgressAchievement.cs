/*
 * Accumulates a float from events: each event adds the value under its progressType key to
 * current, and the achievement completes once the sum reaches total. Progress is saved through
 * "current" and zeroed on restart for same-level achievements.
 */
using System;
using System.Collections;
using DaldeVel.Manager;

namespace Alien.Achievements
{
	public class ProgressAchievement: AbstractAchievement
	{
		private Single current;
		
		private Single total;
		
		private String progressType;
		
		public ProgressAchievement(Hashtable data): base(data)
		{
			if (data.ContainsKey ("current")){
				this.current = data.GetElement<Single> ("current");
			}
			if (data.ContainsKey ("total")){
				this.total = data.GetElement<Single> ("total");
			}
			if (data.ContainsKey ("progressType")){
				this.progressType = data.GetElement<String> ("progressType");
			}
		}

		public override string Description{
			get{
				return base.Description.Localize();
			}
		}

		public override Boolean IsComplete {
			set {
				base.IsComplete = value;
				if (value) {
					this.current = this.total;
				}
			}
		}

		public override bool HandleEvent (AchievementActionType action, Hashtable data)
		{
			// progressType must be set in the definition; a null value makes ToString throw here.
			String type = this.progressType.ToString ();
			if (data.ContainsKey (type)) {
				this.current += data.GetElement<Single> (type);
				AchievementSystem.Singleton.Changed = true;
				// For example, with total 100 and events of 40, 40 and 30, current goes to 40,
				// then 80, then 110, which is clamped to 100 and completes the achievement.
				if (this.current >= this.total) {
					this.current = this.total;
					this.IsComplete = true;
				}
			}
			return this.IsComplete;
		}
		
		public override void HandleReset ()
		{
			this.current = 0;
		}
		
		public override string ToString ()
		{
			return string.Format ("[Id={0}, Current={2}, Final={3}, End={1}]", this.Id, this.IsComplete, this.current, this.total);
		}

		public override Hashtable ToHashtable()
		{
			this.Data["current"] = this.current;
			return base.ToHashtable();
		}
	}
}

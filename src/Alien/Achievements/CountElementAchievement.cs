/*
 * Counts matching events: each event that passes the base checks adds one to current until current
 * reaches total, which completes the achievement and clamps the count. The count is saved through
 * the "current" key and is zeroed on restart for same-level achievements.
 */
using System;
using System.Collections;
using DaldeVel.Manager;

namespace Alien.Achievements
{
	public class CountElementAchievement: AbstractAchievement
	{
		private Int32 current;
		
		private Int32 total;
		
		public CountElementAchievement(Hashtable data): base(data)
		{
			if (data.ContainsKey ("current")){
				this.current = data.GetElement<Int32> ("current");
			}
			if (data.ContainsKey ("total")){
				this.total = data.GetElement<Int32> ("total");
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
			this.current++;
			AchievementSystem.Singleton.Changed = true;
			// With total 3, the third event makes current 3 and completes the achievement; a total
			// of 0 or less completes on the first event.
			if (this.current >= this.total) {
				this.current = this.total;
				this.IsComplete = true;
			}
			return this.IsComplete;
		}
		
		public override void HandleReset ()
		{
			this.current = 0;
		}
		
		public override string ToString ()
		{
			return string.Format ("[Id={0}, Current={1}, Final={2},  End={3}]", this.Id, this.current, this.total, this.IsComplete);
		}

		public override Hashtable ToHashtable()
		{
			this.Data["current"] = this.current;
			return base.ToHashtable();
		}
	}
}

/*
 * Tracks a value that the event reports directly: the entry named by countType overwrites current
 * instead of adding to it, and the achievement completes once that value reaches total.
 */
using System;
using System.Collections;
using DaldeVel.Manager;

namespace Alien.Achievements
{
	public class CountElementSingleAchievement : AbstractAchievement
	{
		private Int32 current;
		private Int32 total;
		private String countType;
		
		public CountElementSingleAchievement(Hashtable data): base(data)
		{	
			// Starts at zero on every construction; no saved "current" is read here.
			this.current = 0;
			if (data.ContainsKey ("countType")){
				this.countType = data.GetElement<String> ("countType");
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
			// Overwrites rather than adds: with total 10, a value of 7 leaves the achievement
			// open, while 12 clamps to 10 and completes it. A null countType makes ContainsKey
			// throw.
			if (data.ContainsKey (this.countType)) {
				this.current = data.GetElement<Int32> (this.countType);
				AchievementSystem.Singleton.Changed = true;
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
			return string.Format ("[Id={0}, Current={2}, Final={3},  End={1}]", this.Id, this.IsComplete, this.current, this.total);
		}

		public override Hashtable ToHashtable()
		{
			this.Data["current"] = this.current;
			return base.ToHashtable();
		}
	}
}

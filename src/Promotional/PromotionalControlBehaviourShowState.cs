/*
 * Shows the promotion button while the current sale runs. Begin may open the promotional popup
 * once per sale, starts a grow animation and records the sale's start. Update refreshes a
 * countdown label and returns to idle once UtcNow leaves the sale window. End shrinks and hides
 * the button.
 */
using UnityEngine;
using System;
using DaldeVel.Manager;
using System.Collections;

namespace Promotional
{
	public class PromotionalControlBehaviourShowState : PromotionControlBehaviourBaseState
	{
		private DateTime startTime;
		private DateTime endTime;

		public PromotionalControlBehaviourShowState ()
		{
		}

		public override void Begin ()
		{
			// With no promotion item, endTime stays MinValue, so the next Update returns to idle.
			endTime = DateTime.MinValue;

			// This must run before the start time is stored below; otherwise the stored value
			// would always match and the popup would never open by itself.
			CheckDisplay();
			
			if(CurrentPromotional != null)
			{
				startTime = CurrentPromotional.Sale.StartTime;
				// Duration is in minutes: a start of 10:00 with Duration 90 ends at 11:30.
				endTime = startTime.AddMinutes(CurrentPromotional.Sale.Duration);

				Debug.Log("PromotionalControlBehaviourShowState "+
				          CurrentPromotional.Sale.StartTime+" "+
						  DateTime.UtcNow+" "+
				          endTime);
				Entity.StartCoroutine(Show());

				
				// Remembers the start of the sale shown. CheckDisplay shows the popup
				// automatically only when no start is stored or the stored start differs from the
				// sale's, so each sale opens it once.
				DaldeVelLoadSaveManager.Singleton.SetTempElement<DateTime>("promotion.starttime",CurrentPromotional.Sale.StartTime);
			}	
		}

		public override void Update ()
		{
			// The sale times are compared with UtcNow, so they are read as UTC.
			if(DateTime.UtcNow > endTime || DateTime.UtcNow < startTime)
			{
				StateMachine.ChangeState(new PromotionalControlBehaviourIdleState());
			}
			else
			{
				// With 1 day, 2 h, 3 min and 4 s left, the label reads 26:03:04.
				TimeSpan timeRemain = endTime - DateTime.UtcNow;
				// Whole hours, days included.
				Entity.TimeRemainLabel.text = string.Format("{0:00}:{1:00}:{2:00}",(int)timeRemain.TotalHours, timeRemain.Minutes, timeRemain.Seconds);
			}
		}

		public override void End ()
		{
			Entity.StartCoroutine(Hide());
		}

		public void CheckDisplay()
		{
			
			if(!DaldeVelLoadSaveManager.Singleton.ContainsTemp("promotion.starttime") || 
				DaldeVelLoadSaveManager.Singleton.GetTempElement<DateTime>("promotion.starttime") != CurrentPromotional.Sale.StartTime)
			{
				// Mostra o button quando o player alcança um level superior ao 1
				if(DaldeVelLoadSaveManager.Singleton.GetRPGLevel() >1)
				{
					DaldeVelPopupManager.Singleton.ShowPromotionalPopup(CurrentPromotional);
				}
			}


		}

		/// <summary>
		/// A click opens the popup regardless of the stored start time or the player's level.
		/// </summary>
		public override void OnPromotionalButtonClick()
		{
			DaldeVelPopupManager.Singleton.ShowPromotionalPopup(CurrentPromotional);
		}

		private IEnumerator Show()
		{
			TimeSpan timeRemain = endTime - DateTime.UtcNow;
			
			Entity.TimeRemainLabel.text = string.Format("{0:00}:{1:00}:{2:00}",(int)timeRemain.TotalHours, timeRemain.Minutes, timeRemain.Seconds);
			// The button pops in from 0.1 scale, overshoots to 1.3 in 0.3 s, then settles at 1 in
			// 0.15 s.
			Entity.transform.localScale = Vector3.one * 0.1f;
			Entity.Button.active = true;
			TweenScale.Begin(Entity.gameObject, 0.3f,Vector3.one * 1.3f);

			yield return new WaitForSeconds(0.3f);

			TweenScale.Begin(Entity.gameObject, 0.15f, Vector3.one);

			yield return new WaitForSeconds(0.15f);

		}

		private IEnumerator Hide()
		{
			TweenScale.Begin(Entity.gameObject, 0.3f,Vector3.one * 0.1f);
			
			yield return new WaitForSeconds(0.3f);
			
			// Deactivated only after the 0.3 s shrink finishes.
			Entity.Button.active = false;
		}
	}

}

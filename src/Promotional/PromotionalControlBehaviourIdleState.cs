/*
 * Waits until the store reports a promotion item, checking on every update, then switches to the
 * show state.
 */
namespace Promotional
{
	public class PromotionalControlBehaviourIdleState : PromotionControlBehaviourBaseState
	{
		public PromotionalControlBehaviourIdleState()
		{
		}

		public override void Begin ()
		{
		}

		public override void Update ()
		{	
			if(CurrentPromotional != null)
			{
				StateMachine.ChangeState(new PromotionalControlBehaviourShowState());
			}
		}
	}
}

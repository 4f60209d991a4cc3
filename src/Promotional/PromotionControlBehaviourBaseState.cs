/*
 * Base state for the promotion button's state machine; it gives every state the store's promotion
 * item and a click handler that does nothing unless overridden.
 */
using DaldeVel.Util.FSM;
using DaldeVel.Manager.Data;
using DaldeVel.Manager;

namespace Promotional
{
	public class PromotionControlBehaviourBaseState : MobUIFSMState<PromotionalControlBehaviour>
	{
		private DaldeVelStoreItem currentPromotional;

		public PromotionControlBehaviourBaseState ()
		{
		}

		public DaldeVelStoreItem CurrentPromotional
		{
			get
			{
				// A null item is not cached, so each access asks the store again.
				if(currentPromotional == null)
				{
					currentPromotional = DaldeVelStoreManager.Singleton.PromotionItem;
					
				}
				
				return currentPromotional;
			}
		}

		public virtual void OnPromotionalButtonClick()
		{

		}
	}
}

/*
 * Drives the promotion button with a state machine that starts idle and is ticked every frame, and
 * forwards button clicks to the current state.
 */
using UnityEngine;
using System;
using DaldeVel.Manager;
using DaldeVel.Manager.Data;
using DaldeVel.Util.FSM;
using Promotional;

public class PromotionalControlBehaviour : MonoBehaviour {
	private UILabel timeRemainLabel;
	private DateTime endTime;
	private GameObject button;
	private MobUIFSM<PromotionalControlBehaviour> fsm;

	public MobUIFSM<PromotionalControlBehaviour> FSM
	{
		set
		{
			fsm = value;
		}
		
		get
		{
			return fsm;
		}
	}

	public UILabel TimeRemainLabel
	{
		get 
		{ 
			if(timeRemainLabel == null)
			{
				// Looked up once by child name and then cached; a missing child throws.
				timeRemainLabel = Button.transform.FindChild("Label").GetComponent<UILabel>();
			}
			return timeRemainLabel;
		}
	}

	public GameObject Button
	{
		get
		{
			if(button == null)
			{
				button = transform.FindChild("Button").gameObject;
			}
			return button;
		}
	}

	void Awake()
	{
		// Stays hidden until the show state activates it.
		Button.active = false;
		
		fsm = new MobUIFSM<PromotionalControlBehaviour>(this);
		fsm.ChangeState(new PromotionalControlBehaviourIdleState());
	}

	void Update()
	{
		fsm.Update();
	}

	/// <summary>
	/// The idle state keeps the base no-op, while the show state opens the promotional popup.
	/// </summary>
	void OnPromotionalButtonClick()
	{
		(fsm.CurrentState as PromotionControlBehaviourBaseState).OnPromotionalButtonClick();
	}


}

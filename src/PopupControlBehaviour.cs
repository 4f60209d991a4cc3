/*
 * Hosts a screen's popups. Awake registers this object as the popup manager's current instance,
 * and OnDestroy clears that slot only if it still holds it, with store screens restoring the
 * instance they replaced. Each Show method instantiates a prefab under this transform and sets its
 * scale and depth. The two dialog popups also get an anchor camera and receive Show before their
 * data is set. Start may add a daily reward popup, and Awake may count toward a promotion that
 * appears only within a configured date period.
 */
using UnityEngine;
using System.Collections;
using DaldeVel.Manager;
using System.Collections.Generic;
using DaldeVel.Manager.Data;
using System;
using System.Globalization;

public class PopupControlBehaviour : MonoBehaviour {


	public bool Gameplay;
	public GameObject Popup;
	public GameObject AlertPopup;
	public GameObject LifePopup;
	public GameObject DailyReward;
	public bool Store;
	public GameObject LastInstanceScene;
	public GameObject PromotionalPopup;
	public bool HasCheckPromotionPopup;
	/// <summary>
	/// Static, so the count is shared by every instance that checks promotions and lasts across
	/// scene changes; PromotionalLoop grows the same way.
	/// </summary>
	public static int PromotionalCounter;
	public static int PromotionalLoop = 5;

	void Awake()
	{
		// Store instances keep the instance they replace so OnDestroy can restore it.
		if(Store){
			LastInstanceScene = DaldeVelPopupManager.Singleton.CurrentInstance;
		}

		DaldeVelPopupManager.Singleton.CurrentInstance = gameObject;
		if(HasCheckPromotionPopup){
			CheckPromotionPopup();
		}
	}

	void OnDestroy()
	{
		// If another instance has registered since, the slot is left alone.
		if(DaldeVelPopupManager.Singleton.CurrentInstance == gameObject){
			if(Store){
				DaldeVelPopupManager.Singleton.CurrentInstance = LastInstanceScene;
			}else{
				DaldeVelPopupManager.Singleton.CurrentInstance = null;
			}
		}
	}

	void Start()
	{
		// The daily reward is offered only outside gameplay and store screens, only when a prefab
		// is set, and only when the save manager says it is due.
		if(!Gameplay && !Store && DailyReward != null){
			if(DaldeVelLoadSaveManager.Singleton.ShowDaily()){
				GameObject popup = Instantiate(DailyReward) as GameObject;
				popup.transform.parent = transform;	
				popup.transform.localScale = Vector3.one;
				popup.transform.localPosition = new Vector3(0, 0 , -50);
			}
		}
	}

	public void ShowPopup(string title, string text, string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate, List<ImageInfo> images, bool close)
	{
		GameObject popup = Instantiate(Popup) as GameObject;
		popup.transform.parent = transform;
		popup.transform.localScale = Vector3.one;	

		UIAnchor uiAnchor = popup.GetComponent<UIAnchor>();
		uiAnchor.uiCamera = NGUITools.FindInParents<Camera>(popup);

		Vector3 newPos = uiAnchor.transform.position;
		// Depth grows with the number of open popups: with PopupCount 2, z = -(1.6 + 0.3) = -1.9
		// in world space, while x and y keep the anchored world position.
		newPos.z =  -(1.6f + 0.15f * DaldeVelPopupManager.Singleton.PopupCount);
		uiAnchor.transform.position = newPos;

		BringAnimation bringAnimation = popup.GetComponent<BringAnimation>();

		if(bringAnimation){
			bringAnimation.Initialize();
		}

		// Show must be handled on the popup (RequireReceiver) and runs before SetData, so the
		// layout is built after the show step.
		popup.SendMessage("Show", SendMessageOptions.RequireReceiver);
		popup.GetComponent<UIPopup>().SetData(title, text, button1Text, button1Delegate, button2Text, button2Delegate, images, close);

	}

	public UIAlertPopup ShowAlertPopup(string title, string text, string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate, Action onDestroy)
	{
		GameObject popup = Instantiate(AlertPopup) as GameObject;
		popup.transform.parent = transform;
		popup.transform.localScale = Vector3.one;	
		popup.transform.localPosition = new Vector3(0, 0, -600);

		UIAnchor uiAnchor = popup.GetComponent<UIAnchor>();
		uiAnchor.uiCamera = NGUITools.FindInParents<Camera>(popup);

		Vector3 newPos = uiAnchor.transform.position;
		newPos.z =  -(1.6f + 0.15f * DaldeVelPopupManager.Singleton.PopupCount);
		uiAnchor.transform.position = newPos;

		BringAnimation bringAnimation = popup.GetComponent<BringAnimation>();

		if(bringAnimation){
			bringAnimation.Initialize();
		}

		popup.SendMessage("Show", SendMessageOptions.RequireReceiver);

		UIAlertPopup alertPopup = popup.GetComponent<UIAlertPopup>();

		alertPopup.SetData(title, text, button1Text, button1Delegate, button2Text, button2Delegate, onDestroy);

		// Returned so the caller can keep the component, for example to set OnResume.
		return alertPopup;
	}

	public GameObject ShowLifePopup(bool retry)
	{
		GameObject popup = Instantiate(LifePopup) as GameObject;
		popup.transform.parent = transform;	
		popup.transform.localScale = Vector3.one;
		popup.transform.localPosition = new Vector3(0, 0, -400);

		if(retry){
			// The broadcast reaches the popup and all its children; with RequireReceiver an error
			// is logged if none of them handles SetRetry.
			popup.BroadcastMessage("SetRetry", SendMessageOptions.RequireReceiver);
		}

		popup.SendMessage("Show", SendMessageOptions.RequireReceiver);

		return popup;
	}

	public void ShowPromotionalBlackFriday()
	{
		if(CheckPromotionAvailable())
		{
			GameObject promotion = Instantiate(Resources.Load("Promotions/BlackFriday/Promotion")) as GameObject;
			promotion.transform.parent = transform;	
			promotion.transform.localScale = Vector3.one;
			promotion.transform.localPosition = new Vector3(0, 0 , -100);
		}
	}

	public void ShowPromotionalPopup(DaldeVelStoreItem item)
	{
		GameObject popup = Instantiate(PromotionalPopup) as GameObject;
		popup.transform.parent = transform;	
		popup.transform.localScale = Vector3.one;
		popup.transform.localPosition = new Vector3(0, 0 , -100);
		
		PromotionalPopupBehaviour behaviour = popup.GetComponent<PromotionalPopupBehaviour>();
		behaviour.SetData(item);
	}

	private void CheckPromotionPopup()
	{
		// With PromotionalLoop 5 and counter 0, the fifth check sees 4, shows the promotion, grows
		// the loop to 7 and resets the counter to 0; the next show comes seven checks later, and
		// then the loop grows to 10.
		if(PromotionalCounter % PromotionalLoop == PromotionalLoop -1)
		{
			ShowPromotionalBlackFriday();
			// The next cycle restarts from 0 after growing.
			PromotionalCounter = -1;
			PromotionalLoop += (int)(PromotionalLoop * 0.5f);
		}
		// É um ciclo infinito
		PromotionalCounter = (PromotionalCounter + 1) % PromotionalLoop;
	}

	private bool CheckPromotionAvailable()
	{
		ArrayList periodInfo = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("periods", "valentineflashsale");
		
		// Both period entries must be MM/dd/yyyy strings, or ParseExact throws FormatException;
		// each parses to midnight at the start of its day.
		DateTime startTime = DateTime.ParseExact(periodInfo[0].ToString(), "MM/dd/yyyy", CultureInfo.InvariantCulture);
		DateTime endTime = DateTime.ParseExact(periodInfo[1].ToString(), "MM/dd/yyyy", CultureInfo.InvariantCulture);
		DateTime now = DateTime.Now;
		
		// The start day is inclusive; the end day is excluded entirely because it parses to that
		// day's midnight, compared in local time.
		return (now >= startTime && now < endTime);
	}
}

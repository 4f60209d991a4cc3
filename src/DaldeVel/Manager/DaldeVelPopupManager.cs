/*
 * Routes popup, alert, life and promotional popup requests to the PopupControlBehaviour on the UI
 * root set through CurrentInstance. That root must be assigned before these calls or the count
 * properties are used, and its child count stands for the number of open popups. Also toggles a
 * loading view and opens the in-app store, either in an already open store or by loading the Store
 * scene additively.
 */
using UnityEngine;
using System.Collections;
using DaldeVel.Manager.Data;
using System.Collections.Generic;
using System;

namespace DaldeVel.Manager
{
    public class DaldeVelPopupManager
    {     
        private static DaldeVelPopupManager singleton;
        
        private GameObject currentInstance;

        private LoadingViewControlBehaviour loadingInstance;

        private bool loading;

        public DaldeVelPopupManager()
        {

        }
    
        public static DaldeVelPopupManager Singleton
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new DaldeVelPopupManager();
                }
                
                return singleton;
            }
        }
        
        public GameObject CurrentInstance
        {
            get
            {
                return currentInstance;
            }

            set
            {
                currentInstance = value;
            }
        }

        /// <summary>
        /// Any child under the popup root counts as an open popup.
        /// </summary>
        public bool HasPopupActived {
            get {
                return !(CurrentInstance.transform.childCount == 0);
            }
        }

        public int PopupCount {
            get {
                return CurrentInstance.transform.childCount;
            }
        }

        public bool Loading
        {
            get
            {
                return loading;
            }

            set
            {

                loading = value;
                Debug.Log("Loading State " + loading);
                // The loading view's GameObject is switched only when its state differs. Turning
                // loading off also resets its text to the localized "loading" string, so the next
                // show starts from that text.
                if (loadingInstance != null)
                {
                    if (loadingInstance.active != value)
                    {
                        loadingInstance.gameObject.active = value;
                    }

                    if (!loading)
                    {
                        LoadingInstance.SetText(StringExtensions.Localize("loading"));
                    }
                }
                
            }
        }

      

        public LoadingViewControlBehaviour LoadingInstance
        {
            get
            {
                return loadingInstance;
            }

            set
            {
                loadingInstance = value;
            }
        }

        public void ShowAchievement(string id)
        {
        }


        public void ShowPopup(
            string title = null,
            string text = null,
            string button1Text = null,
            ClickDelegate button1Delegate = null,
            string button2Text = null,
            ClickDelegate button2Delegate = null,
		    List<ImageInfo> images = null,
			bool close = true
        )
        {
            CurrentInstance.GetComponent<PopupControlBehaviour>().ShowPopup(title, text, button1Text, button1Delegate, button2Text, button2Delegate, images, close);
        }

        public UIAlertPopup ShowAlertPopup(
            string title = null,
            string text = null,
            string button1Text = null,
            ClickDelegate button1Delegate = null,
            string button2Text = null,
            ClickDelegate button2Delegate = null,
            Action onDestroy = null
        )
        {
            return CurrentInstance.GetComponent<PopupControlBehaviour>().ShowAlertPopup(title, text, button1Text, button1Delegate, button2Text, button2Delegate, onDestroy);
        }

        public void ShowLifePopup(bool retry = false)
        {
            CurrentInstance.GetComponent<PopupControlBehaviour>().ShowLifePopup(retry);
        }
        
        public void ShowPromotionalPopup(DaldeVelStoreItem item)
        {
            CurrentInstance.GetComponent<PopupControlBehaviour>().ShowPromotionalPopup(item);
        }
    
        public IEnumerator OpenStoreIAP() {

            // When the popup controller reports a store, the existing store is told to show
            // section 4 and the scene is not loaded again.
            if ( CurrentInstance.GetComponent<PopupControlBehaviour>().Store)
            {
                IStoreControlBehaviour control = GameObject.FindObjectOfType(typeof(IStoreControlBehaviour)) as IStoreControlBehaviour;
                if (control != null)
                {
                    // preview test
                    control.LoadSection(4);
                }
            }
            else
            {
               // Otherwise the current scene name, the disabled UI camera and the section "4" are
               // left in DaldeVelLoadSaveManager temp data, which lives only in memory, before the
               // Store scene is added on top.
               DaldeVelLoadSaveManager.Singleton.SetTempElement<String>("LastScene", Application.loadedLevelName);

                UICamera CameraUI = NGUITools.FindInParents<UICamera>(this.CurrentInstance);
                CameraUI.enabled = false;
                DaldeVelLoadSaveManager.Singleton.SetTempElement<UICamera>("LastSceneCamera", CameraUI);

                DaldeVelLoadSaveManager.Singleton.SetTempElement<String>("StoreLoadSection", "4"); // preview test

                var async = Application.LoadLevelAdditiveAsync("Store");
                // Yielding the AsyncOperation suspends the coroutine until the Store scene has
                // loaded; the old scene's Camera is then disabled too, so it stops rendering under
                // the store.
                yield return async;

                CameraUI.camera.enabled = false;
            }
			
        }
    }
}

/*
 * Displays one store item, chosen by ID, and runs its purchase. Start finds the child references,
 * and Update reloads the item's local data every tenth frame and refreshes the sprite, title,
 * description and price, so item stays null until the first refresh. BuyButtonClickEvent buys when
 * the store reports the item available and otherwise shows a popup chosen by the item's currency,
 * logging each outcome to analytics. The bucks popup can load the Store scene on top of this one
 * after disabling this scene's UI camera and storing it and the scene name as temp values.
 */
using System;
using System.Collections.Generic;
using DaldeVel;
using DaldeVel.Manager;
using UnityEngine;
using DaldeVel.Manager.Data;

public class StoreDesktopItemBehavior : MonoBehaviour
{
    public UICamera CameraUI;
    public string ID;

    private UILabel title;
    private UILabel description;
    private UILabel priceLabel;
    private UISprite sprite;
    DaldeVelStoreItem item;

    void Start()
    {
        title = transform.Find("title").gameObject.GetComponent<UILabel>();
        description = transform.Find("description").gameObject.GetComponent<UILabel>();
        sprite = transform.Find("Image").GetChild(0).GetComponent<UISprite>();
        priceLabel = transform.Find("Button").Find("Label").GetComponent<UILabel>();
    }

    void Update()
    {
        // The refresh runs every 10 frames rather than every frame, about six times a second at 60
        // fps, so changes can show up to 10 frames late.
        if (Time.frameCount % 10 == 0)
        {
            item = DaldeVelStoreManager.Singleton.GetItemLocalData(ID);
            sprite.spriteName = item.ImagePath;
            // MakePixelPerfect resizes the sprite to its native size after the sprite name
            // changes.
            sprite.MakePixelPerfect();
            title.text = item.DisplayName;
            description.text = item.DisplayDescription;
            priceLabel.text = item.DisplayPrice;
        }
    }

    public DaldeVelStoreItem getItem()
    {
        return item;
    }

    public void BuyButtonClickEvent()
    {
        Debug.Log("Foi chamado.");
        // Clicks before the first refresh find item null and are ignored.
        if (item != null)
        {
            // An item can be bought if it is not owned yet, or at any time if its type is
            // consumable; clicks on owned non-consumables are ignored.
            if (!item.HasItem || item.Type == "consumable") 
            {
                if (DaldeVelStoreManager.Singleton.IsAvaible(item))
                {
                    // The first callback completes the purchase by logging the buy and then
                    // finishing the transaction; the second logs the failure message under
                    // errorLog.
                    DaldeVelStoreManager.Singleton.StartTransaction(item, () =>
                    {
                        CandyAnalytics.Singleton.BuyEvent(item);
                        DaldeVelStoreManager.Singleton.FinishTransaction(item);
                    },

                    message =>
                    {
                        var analyticsParams = new Dictionary<string, string>();
                        analyticsParams.Add("errorLog", message);

                        CandyAnalytics.Singleton.LogEvent("ShopFail", parameters: analyticsParams);
                    });
                }
                else if (!DaldeVelPopupManager.Singleton.HasPopupActived)
                {
                    // This runs when the store says the item is unavailable and no popup is open,
                    // so repeated clicks do not stack popups. Currencies other than gold and bucks
                    // show nothing.
                    switch (item.Currency)
                    {
                        case "gold":
                            DaldeVelPopupManager.Singleton.ShowAlertPopup
                            (
                                "popup.store.nocoins.title".Localize(),
                                "popup.store.nocoins.desktop.message".Localize(),
                                "popup.store.nocoins.desktop.no".Localize(),
                                (go) =>
                                {
                                    var analyticsParams = new Dictionary<string, string>();
                                    analyticsParams.Add("errorLog", "nocoins");
                                    analyticsParams.Add("goToIAPsection", "false");

                                    CandyAnalytics.Singleton.LogEvent("ShopFail", parameters: analyticsParams);

                                    // The only button's callback destroys the parent of the
                                    // pressed button's object, which closes the popup.
                                    Destroy(go.transform.parent.gameObject);
                                }
                            );
                            break;

                        case "bucks":
                            // The bucks popup has two buttons: "no" only logs, and "yes" logs and
                            // then opens the store.
                            DaldeVelPopupManager.Singleton.ShowAlertPopup
                            (
                                "popup.store.nobucks.title".Localize(),
                                "popup.store.nobucks.android.message".Localize(),
                                "popup.store.nobucks.no".Localize(),
                                (go) =>
                                {
                                    var analyticsParams = new Dictionary<string, string>();
                                    analyticsParams.Add("errorLog", "nobucks");
                                    analyticsParams.Add("goToIAPsection", "false");

                                    CandyAnalytics.Singleton.LogEvent("ShopFail", parameters: analyticsParams);
                                },
                                "popup.store.nobucks.yes".Localize(),
                                (go) =>
                                {
                                    var analyticsParams = new Dictionary<string, string>();
                                    analyticsParams.Add("errorLog", "nobucks");
                                    analyticsParams.Add("goToIAPsection", "true");

                                    CandyAnalytics.Singleton.LogEvent("ShopFail", parameters: analyticsParams);

                                    // Stores the current scene name and, below, the disabled
                                    // camera as temp values before loading Store additively over
                                    // this scene. Disabling the camera stops this scene's UI from
                                    // receiving input while the store is open.
                                    DaldeVelLoadSaveManager.Singleton.SetTempElement<string>("LastScene", Application.loadedLevelName);

                                    // If no camera was assigned in the inspector, the nearest
                                    // UICamera among the parents is used and kept in the field for
                                    // later clicks.
                                    if (CameraUI == null)
                                    {
                                        CameraUI = NGUITools.FindInParents<UICamera>(gameObject);
                                    }

                                    CameraUI.enabled = false;
                                    DaldeVelLoadSaveManager.Singleton.SetTempElement<UICamera>("LastSceneCamera", CameraUI);

                                    Application.LoadLevelAdditive("Store");
                                }
                            );
                            break;
                    }
                }
            }
        }
    }
}

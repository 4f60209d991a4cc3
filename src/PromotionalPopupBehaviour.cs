/*
 * SetData fills the popup's child labels and sprite from a store item. A buy click then runs the
 * store transaction. Success logs the purchase, finishes the transaction and destroys the popup;
 * failure logs a ShopFail event with the error message.
 */
using System.Collections.Generic;
using DaldeVel;
using DaldeVel.Manager;
using DaldeVel.Manager.Data;
using UnityEngine;

/// <summary>
/// Shows the item on sale; its buy button (a child with BuyButtonBehaviour) buys it.
/// </summary>
public class PromotionalPopupBehaviour : MonoBehaviour
{
    private DaldeVelStoreItem item;

    public void SetData(DaldeVelStoreItem item)
    {
        this.item = item;
        // transform.Find returns null for a missing child, so each named child must exist or
        // GetComponent throws.
        transform.Find("Title").GetComponent<UILabel>().text = item.DisplayName;
        transform.Find("Description").GetComponent<UILabel>().text = item.DisplayDescription;
        transform.Find("Image").GetComponent<UISprite>().spriteName = item.ImagePath;
        transform.Find("Price").GetComponent<UILabel>().text = item.DisplayPrice;
        transform.Find("NormalPrice").GetComponent<UILabel>().text = item.DisplayNormalPrice;
        // item.Sale must be set, because the drop rate is read from it.
        transform.Find("DropRate").GetComponent<UILabel>().text = item.Sale.DropRate;
    }

    void OnBuyClick()
    {
        // SetData must have run first, as item stays null until then.
        if (DaldeVelStoreManager.Singleton.IsAvaible(item))
        {
            DaldeVelStoreManager.Singleton.StartTransaction(item, () =>
            {
                CandyAnalytics.Singleton.BuyEvent(item);
                DaldeVelStoreManager.Singleton.FinishTransaction(item);
                // The popup is destroyed only on success; a failure leaves it open for another
                // try.
                Destroy(gameObject);
            },
            message =>
            {
                var analyticsParams = new Dictionary<string, string>();
                analyticsParams.Add("errorLog", message);

                CandyAnalytics.Singleton.LogEvent("ShopFail", parameters: analyticsParams);
            });
        }
    }
}

/*
 * On click, asks the ad service for a video. The first callback logs an analytics event and grants
 * one life. The second shows a localized alert saying no video is available, and its button
 * callback does nothing further.
 */
using DaldeVel;
using DaldeVel.Manager;
using UnityEngine;

public class EndGameFreeLifeButtonBehaviour : MonoBehaviour
{

    void OnClick()
    {
        BHAds.Singleton.ShowVideoAds(() =>
        {
            CandyAnalytics.Singleton.LogEvent("GetFreeCoins");
            DaldeVelSagaManager.Singleton.AddLife(1);
        },
        () =>
        {
            DaldeVelPopupManager.Singleton.ShowAlertPopup("popup.freecoins.novideo.title".Localize(), "popup.freecoins.novideo.text".Localize(),
            "popup.freecoins.novideo.ok".Localize(),
            (go) => { return; });
        });
    }
}

// Stands in for the BH in-app purchase plugin: no app store here, it answers unpaid unless a test
// set TestPaid.
using System;
using UnityEngine;

public class BHIAP
{
    private static BHIAP singleton;
    public static BHIAP Singleton => singleton ?? (singleton = new BHIAP());

    public bool TestPaid;

    public void SetItemInfo(object item, Action success, Action<string> fail)
    {
        Answer("item info", success, fail);
    }

    public void BuyItem(object item, Action success, Action<string> fail)
    {
        Answer("buy", success, fail);
    }

    private void Answer(string request, Action success, Action<string> fail)
    {
        Debug.Log("BHIAP: " + request + (TestPaid ? " paid" : " unpaid"));
        if (TestPaid)
        {
            success();
        }
        else
        {
            fail("No app store available");
        }
    }
}

// Stands in for the BH game-server client: no server here; the store catalogue is the one a test
// gave (TestStoreData), purchases are recorded and logged.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BHClient
{
    private static BHClient singleton;
    public static BHClient Singleton => singleton ?? (singleton = new BHClient());

    public Hashtable TestStoreData;
    public List<object> Purchases = new List<object>();

    public void Initialize()
    {
        Debug.Log("BHClient: initialized");
    }

    public void GetStoreData(Action<Hashtable> success, Action fail)
    {
        if (TestStoreData != null)
        {
            success(TestStoreData);
        }
        else
        {
            Debug.Log("BHClient: no server, no store data");
            fail();
        }
    }

    public void LogPurchase(object item)
    {
        Purchases.Add(item);
        Debug.Log("BHClient: purchase " + item);
    }
}

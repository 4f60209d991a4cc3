// Stands in for the app-rating plugin: no app store here, the rate request is counted and logged.
using UnityEngine;

public static class DaldeVelRateManager
{
    public static int Rates;

    public static void Rate()
    {
        Rates++;
        Debug.Log("DaldeVelRateManager: rate the app");
    }
}

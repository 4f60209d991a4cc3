// Stands in for the BH plugin API entry point: Initialize() makes the object whose behaviour runs
// the plugin's coroutines.
using UnityEngine;

public class BHAAPI
{
    private static BHAAPI singleton;
    public static BHAAPI Singleton => singleton ?? (singleton = new BHAAPI());

    // Null until Initialize(), and again once its object is destroyed.
    public BHAPIBehaviour BHAPIBehaviour { get; private set; }

    public void Initialize()
    {
        if (BHAPIBehaviour == null)
        {
            GameObject go = new GameObject("BHAPI");
            Object.DontDestroyOnLoad(go);
            BHAPIBehaviour = go.AddComponent<BHAPIBehaviour>();
            Debug.Log("BHAAPI: initialized");
        }
    }
}

public class BHAPIBehaviour : MonoBehaviour
{
}

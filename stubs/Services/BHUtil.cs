// Stands in for the BH utility plugin's Facebook page like: no Facebook here, the like is
// counted and logged.
using UnityEngine;

public class BHUtil
{
    private static BHUtil singleton;
    public static BHUtil Singleton => singleton ?? (singleton = new BHUtil());

    public int Likes;

    public void LikeFacebook()
    {
        Likes++;
        Debug.Log("BHUtil: like Facebook page");
    }
}

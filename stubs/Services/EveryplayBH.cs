// Stands in for the Everyplay gameplay-recording plugin: nothing is recorded here, so there is no
// video unless a test set TestHasVideo, and then a texture stands for its thumbnail; replays are
// counted and logged.
using System;
using UnityEngine;

public class EveryplayBH
{
    private static EveryplayBH singleton;
    public static EveryplayBH Singleton => singleton ?? (singleton = new EveryplayBH());

    public bool TestHasVideo;
    public int Played;

    public bool HasVideo()
    {
        return TestHasVideo;
    }

    public void ShowThumbmail(Action<Texture> callback)
    {
        // The last recording's thumbnail, when there is one.
        callback(TestHasVideo ? new Texture2D { name = "Everyplay thumbnail" } : null);
    }

    public void playLastRecord()
    {
        Played++;
        Debug.Log("EveryplayBH: play last record");
    }
}

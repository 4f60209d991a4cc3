// Stands in for NGUI's NGUITools: sound playing on one shared audio object, and the parent search.
using UnityEngine;

public static class NGUITools
{
    private static AudioSource soundSource;

    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        if (clip == null)
            return null;
        if (soundSource == null)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            soundSource = go.AddComponent<AudioSource>();
        }
        soundSource.clip = clip;
        soundSource.volume = volume;
        soundSource.Play();
        return soundSource;
    }

    // The first T on go or on one of its parents.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
                return found;
        }
        return null;
    }
}

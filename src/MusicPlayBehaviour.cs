/*
 * At scene start, plays Music unless it is already the current track, so the music continues
 * across scenes.
 */
using UnityEngine;

public class MusicPlayBehaviour : MonoBehaviour 
{
	public AudioClip Music;
	
	// Use this for initialization
	void Start () 
	{
		if(DaldeVel.Manager.DaldeVelMusicManager.Singleton.CurrentMusic!=Music)
			DaldeVel.Manager.DaldeVelMusicManager.Singleton.PlayMusic(Music, true);
	}
}

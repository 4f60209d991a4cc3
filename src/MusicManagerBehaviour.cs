/*
 * Plays queued music clips one at a time through the music manager whenever the object's audio
 * source goes idle, and each frame sets that source's volume and mute from the music setting and
 * the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using DaldeVel.Manager;

public class MusicManagerBehaviour : MonoBehaviour {
	
	public List<AudioClip> Sounds;
		
	private List<MusicInfo> playList;
	public List<MusicInfo> PlayList
	{
		get {return playList;}
		set {playList = value;}
	}
	
	void Awake()
	{
		playList = new List<MusicInfo>();
		// Kept across scene loads so the queue and playback survive.
		DontDestroyOnLoad(this.gameObject);
	}
	
	void OnDestroy()
	{
		playList.Clear ();
		playList = null;
	}
		
	void Update()
	{
		if(playList.Count != 0 && !audio.isPlaying)
		{
			var next = playList[0];
			// PlayMusic drops the queue, so the clips after this one are put back.
			var rest = playList.GetRange(1, playList.Count - 1);
			DaldeVelMusicManager.Singleton.PlayMusic (next.Music, next.Loop);
			playList.AddRange(rest);
		}
		this.audio.volume = DaldeVelLoadSaveManager.Singleton.GetMusic() ? DaldeVelMusicManager.Singleton.MusicVolume : 0;
		this.audio.mute = DaldeVelMusicManager.Singleton.Mute;
	}
}

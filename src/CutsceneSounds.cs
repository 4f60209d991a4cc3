/*
 * Each method plays its matching clip at volume 1 through the shared music manager.
 */
using UnityEngine;
using DaldeVel.Manager;

public class CutsceneSounds : MonoBehaviour
{
	public AudioClip ono1;
	public AudioClip ono2;
	public AudioClip ono3;

	public void SoundOno1()
	{
		DaldeVelMusicManager.Singleton.PlaySound(ono1, 1.0f);
	}
	
	public void SoundOno2()
	{
		DaldeVelMusicManager.Singleton.PlaySound(ono2, 1.0f);
	}

	public void SoundOno3()
	{
		DaldeVelMusicManager.Singleton.PlaySound(ono3, 1.0f);
	}
}

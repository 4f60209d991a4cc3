/*
 * Plays background music and sound effects through one lazily created GameObject that holds an
 * AudioSource and a MusicManagerBehaviour. Music is either played at once or appended as MusicInfo
 * entries to that behaviour's PlayList. Effects go through NGUITools.PlaySound only when Mute is
 * off and the saved sound setting is on and MuteEffects is off. That setting is read from
 * DaldeVelLoadSaveManager and cached for a second at a time.
 */
using UnityEngine;
using System;
using System.Timers;

namespace DaldeVel.Manager
{
    /// <summary>
    /// Pairs a clip with its loop flag for entries queued by PlayMusicQueued.
    /// </summary>
    public struct MusicInfo
    {
        AudioClip music;
        bool loop;

        public MusicInfo(AudioClip music, bool loop)
        {
            this.music = music;
            this.loop = loop;
        }

        public bool Loop
        {
            get
            {
                return loop;
            }
            
            set
            {
                loop = value;
            }
        }

        public AudioClip Music
        {
            get
            {
                return music;
            }
            
            set
            {
                music = value;
            }
        }
    }

    public class DaldeVelMusicManager
    {
        private static DaldeVelMusicManager singleton;
        /// <summary>
        /// Built on first access of MusicManagerBehaviour. A destroyed Unity object compares equal
        /// to null, so the getter builds a new one once the old object is gone.
        /// </summary>
        private MusicManagerBehaviour musicManagerBehaviour;
        private float musicVolume;
        private bool mute;
        private bool muteEffects;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first IsSoundActive read always refreshes the cache.
        /// </summary>
        private DateTime lastUpdate;
        private bool isSoundActive;

        public DaldeVelMusicManager()
        {
            // By default Music is not mute
            mute = false;
            muteEffects = false;

            // Volume default is 1f = 100%.
            musicVolume = 1f;
        }

        #region Properties

        public static DaldeVelMusicManager Singleton
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new DaldeVelMusicManager();
                }
                
                return singleton;
            }
        }

        public MusicManagerBehaviour MusicManagerBehaviour
        {
            get
            {
                if (musicManagerBehaviour == null)
                {
                    // The behaviour and an AudioSource are added to the same new GameObject, so
                    // .audio on the behaviour finds that source.
                    GameObject obj = new GameObject("MusicManager");
                    obj.AddComponent<MusicManagerBehaviour>();
                    obj.AddComponent<AudioSource>();
                    musicManagerBehaviour = obj.GetComponent<MusicManagerBehaviour>();
                }

                return musicManagerBehaviour;
            }

            set
            {
                musicManagerBehaviour = value;
            }
        }

        public AudioClip CurrentMusic {
            get {
                if (MusicManagerBehaviour != null && MusicManagerBehaviour.audio.clip != null)
                {
                    return MusicManagerBehaviour.audio.clip;
                }
                else
                {
                    return null;
                }
            }
        }

        public float MusicVolume
        {
            get
            {
                return musicVolume;
            }

            set
            {
                musicVolume = value;
            }
        }

        public bool Mute
        {
            get
            {
                return mute;
            }
            
            set
            {
                mute = value;
            }
        }

        public bool MuteEffects
        {
            get
            {
                return muteEffects;
            }
            
            set
            {
                muteEffects = value;
            }
        }

        public bool IsSoundActive {
            get {
                // The saved setting is re-read at most once a second, however many sounds play;
                // ForceUpdate refreshes it at once.
                if ((DateTime.Now - lastUpdate).TotalSeconds >= 1)
                {
                    isSoundActive = DaldeVelLoadSaveManager.Singleton.GetSound();
                    lastUpdate = DateTime.Now;
                }

                return (isSoundActive && !MuteEffects);
            }
        }

        #endregion

        /// <summary>
        /// Toca música do jogo.
        /// </summary>
        /// <param name="music">Music.</param>
        /// <param name="loop">If set to <c>true</c> loop.</param>
        public void PlayMusic(AudioClip music, bool loop)
        {
            if (MusicManagerBehaviour != null)
            {
                // Starting a track directly drops anything queued with PlayMusicQueued.
                MusicManagerBehaviour.PlayList.Clear();

                MusicManagerBehaviour.audio.clip = music;
                MusicManagerBehaviour.audio.loop = loop;
                MusicManagerBehaviour.audio.Play();
            }
        }

        public void PlayMusicQueued(AudioClip music, bool loop)
        {
            if (MusicManagerBehaviour != null)
            {
                MusicManagerBehaviour.PlayList.Add(new MusicInfo(music, loop));
            }
        }

        public AudioSource PlaySound(AudioClip audioClip, float volume = 1f)
        {
          // GetSound also checks Mute, so muting music silences effects here too. When nothing
          // plays, null is returned, so callers must allow a null source.
          if (!GetSound())
                return null;

          AudioSource source = NGUITools.PlaySound(audioClip, volume);
          if (null != source)
          {
            source.mute = !IsSoundActive && !MuteEffects;
          }
          return source;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="DaldeVel.Manager.DaldeVelMusicManager"/> sound.
        /// </summary>
        /// <value><c>true</c> if sound; otherwise, <c>false</c>.</value>
        public bool GetSound()
        {
            return IsSoundActive && !Mute;
        }

        /// <summary>
        /// Re-reads the saved sound setting at once and restarts the one-second cache window.
        /// </summary>
        public void ForceUpdate()
        {
            isSoundActive = DaldeVelLoadSaveManager.Singleton.GetSound();
            lastUpdate = DateTime.Now;
        }
    }
}

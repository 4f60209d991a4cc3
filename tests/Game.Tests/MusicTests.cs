/*
 * Drives the music manager singleton. Queued tracks play in order under the set volume and mute,
 * scene behaviours start music or toggle the music setting, cutscene sounds play their clips, and
 * one-shot sounds obey the sound settings. Scene builds a component on an inactive object with a
 * Disable sprite child, fills in Music, then activates the object.
 */
using DaldeVel.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MusicTests : GameTest
    {
        static DaldeVelMusicManager M => DaldeVelMusicManager.Singleton;

        static T Scene<T>(AudioClip music = null) where T : MonoBehaviour, new()
        {
            var go = new GameObject(typeof(T).Name);
            // A component added to an inactive object is not awakened until activation, so Music
            // is already set when it first runs.
            go.SetActive(false);
            new GameObject("Disable").transform.parent = go.transform;
            go.transform.Find("Disable").gameObject.AddComponent<UISprite>();
            T b = go.AddComponent<T>();
            if (b is MusicPlayBehaviour p) p.Music = music;
            go.SetActive(true);
            return b;
        }

        [Fact]
        public void QueuePlaysInOrderWithVolumeAndMute()
        {
            AudioClip a = new AudioClip { length = 0.5f }, b = new AudioClip();
            // Clip a is half a second long and plays once; b loops. After 20 frames a is playing
            // at volume .4, and within 200 more frames it has ended and b has taken over.
            M.PlayMusicQueued(a, false);
            M.PlayMusicQueued(b, true);
            M.MusicVolume = 0.4f;
            EngineLoop.RunFrames(20);
            AudioSource src = M.MusicManagerBehaviour.audio;
            Assert.Same(a, M.CurrentMusic);
            Assert.Equal(0.4f, src.volume);
            EngineLoop.RunFrames(200);
            Assert.Same(b, M.CurrentMusic);
            Assert.True(src.isPlaying && src.loop);
            // With music off in the save and Mute set, the next frame silences the source both by
            // volume 0 and by mute.
            DaldeVelLoadSaveManager.Singleton.SetMusic(false);
            M.Mute = true;
            EngineLoop.RunFrame();
            Assert.Equal(0f, src.volume);
            Assert.True(src.mute);
            M.PlayMusicQueued(a, false);
            // A direct PlayMusic drops anything queued before it.
            M.PlayMusic(a, true);
            Assert.Empty(M.MusicManagerBehaviour.PlayList);
        }

        [Fact]
        public void PlayBehaviourAndButton()
        {
            AudioClip a = new AudioClip(), b = new AudioClip();
            Scene<MusicPlayBehaviour>(a);
            EngineLoop.RunFrame();
            Assert.Same(a, M.CurrentMusic);
            M.PlayMusicQueued(b, true);
            // The same music again must not restart it (which would drop the queue).
            Scene<MusicPlayBehaviour>(a);
            EngineLoop.RunFrame();
            Assert.Single(M.MusicManagerBehaviour.PlayList);

            MusicButtonBehaviour button = Scene<MusicButtonBehaviour>();
            UISprite icon = button.transform.Find("Disable").GetComponent<UISprite>();
            Assert.False(icon.enabled);
            // Each click toggles the saved music setting. Off shows the Disable sprite and sets
            // volume 0; on hides it and restores volume 1.
            button.SendMessage("OnClick");
            EngineLoop.RunFrame();
            Assert.True(icon.enabled);
            Assert.False(DaldeVelLoadSaveManager.Singleton.GetMusic());
            Assert.Equal(0f, M.MusicManagerBehaviour.audio.volume);
            button.SendMessage("OnClick");
            EngineLoop.RunFrame();
            Assert.False(icon.enabled);
            Assert.Equal(1f, M.MusicManagerBehaviour.audio.volume);
        }

        [Fact]
        public void CutsceneSoundsPlayTheirClips()
        {
            var go = new GameObject("Cutscene");
            CutsceneSounds s = go.AddComponent<CutsceneSounds>();
            s.ono2 = new AudioClip();
            go.SendMessage("SoundOno2");
            // FindObjectOfType returns the one AudioSource present, which SoundOno2 used to play
            // ono2.
            var src = (AudioSource)Object.FindObjectOfType(typeof(AudioSource));
            Assert.Same(s.ono2, src.clip);
            Assert.True(src.isPlaying && !src.mute);
        }

        [Theory]
        [InlineData(true, false, false, true)]
        [InlineData(false, false, false, false)]
        [InlineData(true, true, false, false)]
        [InlineData(true, false, true, false)]
        public void PlaySoundFollowsSettings(bool sound, bool mute, bool muteEffects, bool plays)
        {
            DaldeVelLoadSaveManager.Singleton.SetSound(sound);
            M.Mute = mute;
            M.MuteEffects = muteEffects;
            // PlaySound returns null, playing nothing, unless the sound setting is on and neither
            // Mute nor MuteEffects is set.
            Assert.Equal(plays, M.PlaySound(new AudioClip(), 0.5f) != null);
        }
    }
}

/*
 * Plays clips through AudioSources that SoundManager adds to one holder object kept across scene
 * loads. Each added clip is wrapped in a SoundClip and remembered, so CleanUp can stop them all
 * and reset can remove them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    public static class SOUND_TYPE
    {
        public const string VOICE = "VOICE";
        public const string SFX = "SFX";
    }

    public class SoundClip
    {
        internal readonly AudioSource source;

        internal SoundClip(AudioSource source)
        {
            this.source = source;
        }

        public void Play()
        {
            source.Play();
        }
    }

    /// <summary>
    /// Keeps the scene's sounds, each on an AudioSource of one object that survives scene loads.
    /// </summary>
    public class SoundManager
    {
        private static SoundManager instance;

        private GameObject holder;
        private readonly List<SoundClip> clips = new List<SoundClip>();

        public static SoundManager getInstance()
        {
            if (instance == null)
            {
                instance = new SoundManager();
            }
            // The holder is made again when it is missing, for example after being destroyed; the
            // old clips are then dropped, since their sources went with it.
            if (instance.holder == null)
            {
                instance.clips.Clear();
                instance.holder = new GameObject("SoundManager");
                Object.DontDestroyOnLoad(instance.holder);
            }
            return instance;
        }

        /// <summary>
        /// Drops the clips of the previous scene.
        /// </summary>
        public static void reset()
        {
            SoundManager manager = getInstance();
            foreach (SoundClip clip in manager.clips)
            {
                // Destroy removes the AudioSource components at the end of the frame, and the
                // holder object stays for later sounds.
                Object.Destroy(clip.source);
            }
            manager.clips.Clear();
        }

        public SoundClip addSound(AudioClip clip, string type)
        {
            // Every call adds a new AudioSource, even for a clip already added, so the same clip
            // can play twice at once.
            AudioSource source = holder.AddComponent<AudioSource>();
            source.clip = clip;
            SoundClip soundClip = new SoundClip(source);
            clips.Add(soundClip);
            return soundClip;
        }

        public List<SoundClip> addSounds(AudioClip[] clips, string type)
        {
            List<SoundClip> added = new List<SoundClip>();
            foreach (AudioClip clip in clips)
            {
                added.Add(addSound(clip, type));
            }
            return added;
        }

        /// <summary>
        /// Stops what is playing.
        /// </summary>
        public void CleanUp()
        {
            // Stops the sources but keeps them, so the clips can play again; reset is what removes
            // them.
            foreach (SoundClip clip in clips)
            {
                clip.source.Stop();
            }
        }
    }
}

/*
 * Owns a looping AudioSource that Init adds to the manager's object. Play, Stop and IsPlaying need
 * Init to have run, which Manager.Get does.
 */
using UnityEngine;

namespace Common.Managers.Audio
{
    public class MusicManager : Manager
    {
        public AudioClip music;

        private AudioSource source;

        public override void Init()
        {
            source = gameObject.AddComponent<AudioSource>();
            source.loop = true;
        }

        public void Play()
        {
            // The clip is assigned on every Play, so a change to music applies the next time Play
            // is called.
            source.clip = music;
            source.Play();
        }

        public void Stop()
        {
            source.Stop();
        }

        public bool IsPlaying()
        {
            return source.isPlaying;
        }
    }
}

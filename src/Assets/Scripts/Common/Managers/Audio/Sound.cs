/*
 * Plays a clip as a one-shot. Each Play call creates a new GameObject with its own AudioSource and
 * copies the volume and pan into it. It can also move the object to a given transform's position,
 * and it schedules the object's destruction once the clip ends.
 */
using System;
using UnityEngine;

namespace Common.Managers.Audio
{
    [Serializable]
    public class Sound
    {
        public enum EVolumeFrom
        {
            MANUAL
        }

        public enum EPanStereoFrom
        {
            MANUAL
        }

        public AudioClip clip;
        public EVolumeFrom volumeFrom;
        public float volume = 1f;
        public EPanStereoFrom panStereoFrom;
        public float panStereo;
        public float randomizePitch;

        public void Play()
        {
            Play(null);
        }

        public void Play(Transform at)
        {
            if (clip == null)
            {
                return;
            }
            GameObject soundObject = new GameObject("Sound " + clip.name);
            // With no transform the object stays at the origin. The position is copied once, so
            // the sound does not follow `at` afterwards.
            if (at != null)
            {
                soundObject.transform.position = at.position;
            }
            AudioSource source = soundObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.panStereo = panStereo;
            // A randomizePitch of 0.1 gives a pitch from 0.9 to 1.1, while 0 leaves it at exactly
            // 1.
            source.pitch = 1f + UnityEngine.Random.Range(-randomizePitch, randomizePitch);
            source.Play();
            // Lifetime is divided by pitch because playback length scales inversely with it: a 2 s
            // clip at pitch 0.8 is kept for 2.5 s.
            UnityEngine.Object.Destroy(soundObject, clip.length / source.pitch);
        }
    }
}

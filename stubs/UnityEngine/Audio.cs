// Stand-in of the Unity engine (not Unity's code): audio clips, sources, listener and mixers (no sound device: plays are logged).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, panStereo;
        public bool loop;
        bool playing;
        public float time;
        public bool isPlaying => playing;

        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            Host.log("[audio] play " + clip.name);
            playing = true;
            time = 0;
        }
        public void Stop() { playing = false; time = 0; }

        void OnDisable() { playing = false; }

        internal override void EngineUpdate(float dt)
        {
            if (!playing) return;
            // AudioListener.pause and AudioListener.volume are never checked, so sources keep
            // advancing while paused. In Unity, the pause halts playback.
            time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (clip != null && time < clip.length) return;
            if (loop && clip != null && clip.length > 0) time = Mathf.Repeat(time, clip.length);
            else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted and true is returned, unlike Unity, which returns false for a
        /// parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            Host.log(string.Format(CultureInfo.InvariantCulture, "[audio] mixer {0} {1} = {2}", this.name, name, value));
            return true;
        }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

}

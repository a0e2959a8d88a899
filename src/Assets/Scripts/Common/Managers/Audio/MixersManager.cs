/*
 * Drives two volumes of one AudioMixer. The main mute is stored in PlayerPrefs as 1 or 0 and
 * written to "MainVolume" when Init runs and on every swap, so it survives restarts. The weapon
 * mute only sets "WeaponVolume" and is not stored.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Common.Managers.Audio
{
    public class MixersManager : Manager
    {
        private const string MAIN_MUTED_KEY = "mainMuted";
        private const float MUTED_VOLUME = -80f;
        private const float UNMUTED_VOLUME = 0f;

        public AudioMixer mixer;

        public bool isMainMuted
        {
            // The default 0 means a first run starts unmuted.
            get { return PlayerPrefs.GetInt(MAIN_MUTED_KEY, 0) == 1; }
        }

        public override void Init()
        {
            ApplyMainMute();
        }

        public void SwapMainMute()
        {
            // Stores the flipped value first, so ApplyMainMute reads the new state.
            PlayerPrefs.SetInt(MAIN_MUTED_KEY, isMainMuted ? 0 : 1);
            ApplyMainMute();
        }

        public void MuteWeapon()
        {
            // The exposed parameter names passed to SetFloat must match those in the mixer asset.
            mixer.SetFloat("WeaponVolume", MUTED_VOLUME);
        }

        public void UnmuteWeapon()
        {
            mixer.SetFloat("WeaponVolume", UNMUTED_VOLUME);
        }

        private void ApplyMainMute()
        {
            mixer.SetFloat("MainVolume", isMainMuted ? MUTED_VOLUME : UNMUTED_VOLUME);
        }
    }
}

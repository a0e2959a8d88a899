using Common.Managers;
using UnityEngine;

namespace Gameplay.Audio
{
    /// <summary>
    /// Loads the clip for a sound from Resources under Sounds/ plus the enum name; HIT_WOOD loads
    /// "Sounds/HIT_WOOD".
    /// </summary>
    public class ClipsManager : Manager
    {
        public AudioClip GetClipFor(GameSound sound)
        {
            return Resources.Load<AudioClip>("Sounds/" + sound);
        }
    }
}

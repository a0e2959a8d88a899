/*
 * Shows the background Image on first load and hides it once the player singleton has been
 * initialized in this session.
 */
using Gameplay.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class BackgroundController : MonoBehaviour
    {
        void Awake()
        {
            // Checked only at Awake, so a later change of the flag does not update the Image.
            if (MonoBehaviourSingleton<global::Gameplay.Player.Player>.get.initializedDuringThisSession)
            {
                GetComponent<Image>().enabled = false;
            }
            else
            {
                GetComponent<Image>().enabled = true;
            }
        }
    }
}

/*
 * Starts sign-in to the social platform when the manager is first fetched, and only logs if it
 * fails.
 */
using UnityEngine;

namespace Common.Managers
{
    public class SocialPlatformManager : Manager
    {
        /// <summary>
        /// Created with the manager, so it is usable before sign-in finishes. isLoggedIn stays
        /// false until sign-in succeeds.
        /// </summary>
        public readonly SocialPlatform social = new SocialPlatform();

        public override void Init()
        {
            Social.localUser.Authenticate(success =>
            {
                if (!success)
                {
                    Debug.LogWarning("Could not sign in to the social platform");
                }
            });
        }
    }
}

/*
 * Declares the remotely tuned settings with their defaults, starts downloading them through
 * SafeModel at start-up, and answers gameplay questions from them. These cover the retention
 * notification texts, the iOS app URL, when to show the rate reminder, banners and ads, and how
 * many failures allow a level skip. Ad and banner decisions share one rule set that combines
 * session count, finished levels, a level divider and a random roll, reading progress from
 * LevelsManager. The accessors read safeModel.settings, so they depend on Init having run.
 */
using System;
using Common.Managers;
using Common.Managers.States;
using Common.Model;
using Common.Utils;
using Gameplay;
using UnityEngine;

namespace Gameplay
{
    public class ModelManager : Manager
    {
        private const int modelVersion = 3;
        /// <summary>
        /// Seconds after Init at which the retention texts are handed over even if the download has
        /// not called back.
        /// </summary>
        private const float SEND_RETENTION_ANYWAY_DELAY = 8f;
        private const string shownRateReminderPrefID = "shownRateReminder";
        private const string ratedAlreadyPrefID = "ratedAlreadyPrefID";

        private SafeModel safeModel;
        private bool sentRetentionTexts;

        public override void Init()
        {
            ModelDescription description = ConstructModelDescription();

            var connectionInfo = Get<ConnectionInfoManager>();
            safeModel = new SafeModel(connectionInfo.gameName, connectionInfo.homeURL, description, SafeModel.Mode.GET_CONTENT);
            safeModel.StartDownloadFromServer(this, OnModelDownloaded);
            // Invoke by method name schedules a second call. Whichever of the download callback
            // and this timer comes first does the work, since OnModelDownloaded guards itself with
            // sentRetentionTexts.
            Invoke("OnModelDownloaded", SEND_RETENTION_ANYWAY_DELAY);
        }

        private void OnModelDownloaded()
        {
            if (!sentRetentionTexts)
            {
                // Set before the work so that the later of the two calls does nothing.
                sentRetentionTexts = true;

                var retention = Get<RetentionNotificationsManager>();
                // The texts come from keys such as localnotification.retention.3day, for the 1, 3,
                // 7 and 30 day reminders, all registered with empty defaults in
                // ConstructModelDescription.
                retention.SetTextForRetentionNotification(1, safeModel.settings.GetString(keyLocalNotificationRetention(1)));
                retention.SetTextForRetentionNotification(3, safeModel.settings.GetString(keyLocalNotificationRetention(3)));
                retention.SetTextForRetentionNotification(7, safeModel.settings.GetString(keyLocalNotificationRetention(7)));
                retention.SetTextForRetentionNotification(30, safeModel.settings.GetString(keyLocalNotificationRetention(30)));
                retention.InformTextsReady();
            }
        }

        private string keyiOSAppURL()
        {
            return "ios.app.url";
        }

        private string keyLocalNotificationRetention(int days)
        {
            return "localnotification.retention." + days + "day";
        }

        private string keyFailuresToSeeRewardedAd()
        {
            return "rewardedad.minfailures";
        }

        private string keyRateUsReminderFirstLevel()
        {
            return "rateusreminder.firstlevel";
        }

        private string keyRateUsReminderNextLevelDivider()
        {
            return "rateusreminder.nextleveldivider";
        }

        private string keyGlobalBannerRequirementMinSessionsId()
        {
            return "global.banner.minsessions";
        }

        private string keyGlobalBannerRequirementMinLevelsID()
        {
            return "global.banner.minlevels";
        }

        private string keyGlobalBannerRequirementLevelsDividerID()
        {
            return "global.banner.levelsdivider";
        }

        private string keyGlobalBannerRequirementProbabilityID()
        {
            return "global.banner.probability";
        }

        private string keyAdRequirementMinSessionsId(string contextId)
        {
            return "ad." + contextId + ".minsessions";
        }

        private string keyAdRequirementMinLevelsID(string contextId)
        {
            return "ad." + contextId + ".minlevels";
        }

        private string keyAdRequirementLevelsDividerID(string contextId)
        {
            return "ad." + contextId + ".levelsdivider";
        }

        private string keyAdRequirementProbabilityID(string contextId)
        {
            return "ad." + contextId + ".probability";
        }

        private ModelDescription ConstructModelDescription()
        {
            // Every key read by the accessors below is registered here with a default value and
            // its type.
            var description = new ModelDescription(modelVersion);

            description.AddDescription(keyiOSAppURL(), string.Empty);
            description.AddDescription(keyLocalNotificationRetention(1), string.Empty);
            description.AddDescription(keyLocalNotificationRetention(3), string.Empty);
            description.AddDescription(keyLocalNotificationRetention(7), string.Empty);
            description.AddDescription(keyLocalNotificationRetention(30), string.Empty);

            description.AddDescription(keyGlobalBannerRequirementMinSessionsId(), 0);
            description.AddDescription(keyGlobalBannerRequirementMinLevelsID(), 0);
            description.AddDescription(keyGlobalBannerRequirementLevelsDividerID(), 0);
            description.AddDescription(keyGlobalBannerRequirementProbabilityID(), 0f);

            description.AddDescription(keyFailuresToSeeRewardedAd(), 2);
            description.AddDescription(keyRateUsReminderFirstLevel(), 4);
            description.AddDescription(keyRateUsReminderNextLevelDivider(), 4);

            // Every ad context except NONE gets four keys such as ad.<id>.minsessions, so adding a
            // context type registers its settings automatically. NONE is skipped because
            // HasToShowAdForState rejects it before reading any keys.
            foreach (AdsContext.ContextType contextType in Enum.GetValues(typeof(AdsContext.ContextType)))
            {
                if (contextType == AdsContext.ContextType.NONE)
                {
                    continue;
                }
                string contextId = AdsContext.ContextTypeToStringId(contextType);
                description.AddDescription(keyAdRequirementMinSessionsId(contextId), 0);
                description.AddDescription(keyAdRequirementMinLevelsID(contextId), 0);
                description.AddDescription(keyAdRequirementLevelsDividerID(contextId), 0);
                description.AddDescription(keyAdRequirementProbabilityID(contextId), 0f);
            }

            return description;
        }

        public string GetiOSAppURL()
        {
            return safeModel.settings.GetString(keyiOSAppURL());
        }

        public bool HasToShowRateReminderForLevel(int levelNo)
        {
            bool ratedAlready = (PlayerPrefs.GetInt(ratedAlreadyPrefID, 0) == 1);
            if (ratedAlready)
            {
                return false;
            }

            int firstLevel = safeModel.settings.GetInt(keyRateUsReminderFirstLevel());
            int divider = safeModel.settings.GetInt(keyRateUsReminderNextLevelDivider());
            // With the defaults of first level 4 and divider 4, the reminder fires at levels 4, 8,
            // 12 and so on: level 12 gives (12-4)%4 = 0, while level 10 gives 2. A divider of 0
            // limits it to the first level.
            if (levelNo == firstLevel || (levelNo > firstLevel && divider != 0 && (levelNo - firstLevel)%divider == 0))
            {
                // Each level's reminder is shown at most once, tracked by a per-level PlayerPrefs
                // flag. A true result also marks it shown, so this call consumes the reminder.
                bool shownYet = (PlayerPrefs.GetInt(shownRateReminderPrefID + levelNo.ToString(), 0) == 1);
                if (!shownYet)
                {
                    PlayerPrefs.SetInt(shownRateReminderPrefID + levelNo.ToString(), 1);
                    return true;
                }
            }
            return false;
        }

        public void RatedAlready()
        {
            // Once this is set, HasToShowRateReminderForLevel returns false for every level.
            PlayerPrefs.SetInt(ratedAlreadyPrefID, 1);
        }

        public bool HasToShowGlobalBanner()
        {
            int minSessions = safeModel.settings.GetInt(keyGlobalBannerRequirementMinSessionsId());
            int minLevels = safeModel.settings.GetInt(keyGlobalBannerRequirementMinLevelsID());
            int levelsDivider = safeModel.settings.GetInt(keyGlobalBannerRequirementLevelsDividerID());
            float probability = safeModel.settings.GetFloat(keyGlobalBannerRequirementProbabilityID());
            return RequirementsFulfilled(minSessions, minLevels, levelsDivider, probability);
        }

        public bool HasToShowAdForState(State state)
        {
            // States that map to no ad context never show an ad.
            AdsContext.ContextType context = AdsContext.StateToContextType(state);
            if (context == AdsContext.ContextType.NONE)
            {
                return false;
            }
            string contextId = AdsContext.ContextTypeToStringId(context);
            int minSessions = safeModel.settings.GetInt(keyAdRequirementMinSessionsId(contextId));
            int minLevels = safeModel.settings.GetInt(keyAdRequirementMinLevelsID(contextId));
            int levelsDivider = safeModel.settings.GetInt(keyAdRequirementLevelsDividerID(contextId));
            float probability = safeModel.settings.GetFloat(keyAdRequirementProbabilityID(contextId));
            
            return RequirementsFulfilled(minSessions, minLevels, levelsDivider, probability);
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, so the random roll is drawn only
        /// when the other conditions pass.
        /// </summary>
        private bool RequirementsFulfilled(int minSessions, int minLevels, int levelsDivider, float probability)
        {
            int sessions = PlayerSession.GetSessionNo();
            // The session number must exceed minSessions: with minSessions 2, session 3 passes and
            // session 2 fails. The default of 0 lets any session numbered above 0 through.
            if (sessions <= minSessions)
            {
                return false;
            }
            int levelsFinished = Get<LevelsManager>().levelsFinished;
            // This is compared with the count of finished levels, not with the level being played.
            if (levelsFinished < minLevels)
            {
                return false;
            }
            int currentLevel = Get<LevelsManager>().lastPlayedLevelNo;
            // A divider of 0 or 1 disables this check. With a divider of 3, it passes only when
            // the last played level is 3, 6, 9 and so on.
            if (levelsDivider > 1 && currentLevel%levelsDivider != 0)
            {
                return false;
            }
            // Random.value lies in 0..1 inclusive, so a probability of 1 always passes, and the
            // default of 0 fails unless the roll is exactly 0.
            if (UnityEngine.Random.value > probability)
            {
                return false;
            }
            return true;
        }

        public int GetFailuresCountToSeeRewardedAd()
        {
            // LevelsManager.IsSkippable requires strictly more failures than this value.
            return safeModel.settings.GetInt(keyFailuresToSeeRewardedAd());
        }
    }
}

/*
 * Holds the failure screen's UI. Five buttons forward clicks to delegates that FailureState
 * assigns, a points panel can be shown or hidden, and the points and additional-info texts can be
 * filled.
 */
using System;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class FailureStateConnector : UIConnector
    {
        public GameObject pointsGameObject;
        public GameObject additionalInfoGameObject;
        public GameObject skipGameObject;
        public Button backToMapButton;
        public Button soundOnOffButton;
        public Button restartButton;
        public Button skipButton;
        public Button achievementsButton;

        public OnBackToMapButtonClicked onBackToMapButtonClicked;
        public OnSoundOnOffButtonClicked onSoundOnOffButtonClicked;
        public OnRestartButtonClicked onRestartButtonClicked;
        public OnSkipButtonClicked onSkipButtonClicked;
        public OnAchievementsButtonClicked onAchievementsButtonClicked;

        public delegate void OnBackToMapButtonClicked();
        public delegate void OnSoundOnOffButtonClicked();
        public delegate void OnRestartButtonClicked();
        public delegate void OnSkipButtonClicked();
        public delegate void OnAchievementsButtonClicked();

        /// <summary>
        /// Listeners check their delegate when clicked, so an unassigned callback, such as skip on
        /// a non-skippable level, does nothing.
        /// </summary>
        private void Awake()
        {
            backToMapButton.onClick.AddListener(() =>
            {
                if (onBackToMapButtonClicked != null)
                    onBackToMapButtonClicked();
            });
            soundOnOffButton.onClick.AddListener(() =>
            {
                if (onSoundOnOffButtonClicked != null)
                    onSoundOnOffButtonClicked();
            });
            restartButton.onClick.AddListener(() =>
            {
                if (onRestartButtonClicked != null)
                    onRestartButtonClicked();
            });
            skipButton.onClick.AddListener(() =>
            {
                if (onSkipButtonClicked != null)
                    onSkipButtonClicked();
            });
            achievementsButton.onClick.AddListener(() =>
            {
                if (onAchievementsButtonClicked != null)
                    onAchievementsButtonClicked();
            });
        }

        /// <summary>
        /// Hides the points panel; FailureState always uses this mode.
        /// </summary>
        public void SetNonRankingMode()
        {
            pointsGameObject.SetActive(false);
        }

        public void SetRankingMode()
        {
            pointsGameObject.SetActive(true);
        }

        /// <summary>
        /// The time is formatted with RankingsHelper.FormatTime and written to the first Text found
        /// under the points panel.
        /// </summary>
        public void SetPoints(float time)
        {
            String text = RankingsHelper.FormatTime(time);
            pointsGameObject.GetComponentInChildren<Text>().text = text;
        }

        /// <summary>
        /// A null or empty text keeps whatever text the panel already shows, such as its scene
        /// default.
        /// </summary>
        public void SetAdditionalInfoText(String text)
        {
            if (!String.IsNullOrEmpty(text))
                additionalInfoGameObject.GetComponentInChildren<Text>().text = text;
        }
    }
}

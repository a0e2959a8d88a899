/*
 * Holds the success screen's buttons and the points display. Awake adds one listener per button
 * that calls the matching callback field at click time if it is set, so SuccessState can bind
 * handlers after Awake. The mode methods show or hide the points object. SetPoints writes a
 * formatted time into the first Text component found on that object or its children.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class SuccessStateConnector : UIConnector
    {
        /// <summary>
        /// This object is shown only in ranking mode, and it must contain a Text for SetPoints to
        /// write into.
        /// </summary>
        public GameObject pointsGameObject;
        public Button nextLevelButton;
        public Button restartButton;
        public Button backToMapButton;
        public Button soundOnOffButton;
        public Button achievementsButton;

        public OnNextLevelButtonClicked onNextLevelButtonClicked;
        public OnRestartButtonClicked onRestartButtonClicked;
        public OnBackToMapButtonClicked onBackToMapButtonClicked;
        public OnSoundOnOffButtonClicked onSoundOnOffButtonClicked;
        public OnAchievementsButtonClicked onAchievementsButtonClicked;

        public delegate void OnNextLevelButtonClicked();
        public delegate void OnRestartButtonClicked();
        public delegate void OnBackToMapButtonClicked();
        public delegate void OnSoundOnOffButtonClicked();
        public delegate void OnAchievementsButtonClicked();

        private void Awake()
        {
            nextLevelButton.onClick.AddListener(() =>
            {
                if (onNextLevelButtonClicked != null)
                    onNextLevelButtonClicked();
            });
            restartButton.onClick.AddListener(() =>
            {
                if (onRestartButtonClicked != null)
                    onRestartButtonClicked();
            });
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
            achievementsButton.onClick.AddListener(() =>
            {
                if (onAchievementsButtonClicked != null)
                    onAchievementsButtonClicked();
            });
        }

        public void SetNonRankingMode()
        {
            pointsGameObject.SetActive(false);
        }

        public void SetRankingMode()
        {
            pointsGameObject.SetActive(true);
        }

        /// <summary>
        /// Unity's GetComponentInChildren skips inactive objects by default, so call SetRankingMode
        /// first. On an inactive points object no Text is found, and the text assignment throws.
        /// </summary>
        public void SetPoints(float time)
        {
            pointsGameObject.GetComponentInChildren<Text>().text = RankingsHelper.FormatTime(time);
        }
    }
}

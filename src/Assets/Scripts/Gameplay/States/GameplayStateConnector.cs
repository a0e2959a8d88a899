/*
 * Drives the in-level HUD. The timer, ammo, points and kills panels start hidden and appear on
 * their first update. Points and kills play a "Bump" animation when their value changes. The wind
 * indicator animates towards the value passed to SetWind in FixedUpdate. The pause button forwards
 * to a delegate set by GameplayState.
 */
using Common.Managers.States.UI;
using Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class GameplayStateConnector : UIConnector
    {
        public GameObject whiteTimerGameObject;
        public GameObject redTimerGameObject;
        public GameObject ammoGameObject;
        public GameObject pointsGameObject;
        public GameObject killsGameObject;
        public Animator pointsAnimator;
        public Animator killsAnimator;
        public GameObject windGameObject;
        public Text whiteTimerText;
        public Text redTimerText;
        public Text arrowsText;
        public Text pointsText;
        public Text killsText;
        
        public RectTransform windLeft;
        public RectTransform windRight;
        
        public Button pauseButton;
        public GameObject deathGameObject;
        public Animator deathAnimator;

        public OnPauseButtonClicked onPauseButtonClicked;

        public delegate void OnPauseButtonClicked();
        
        private const float windAnimationDuration = 1f;

        /// <summary>
        /// Nullable so the first value shown does not trigger a bump animation.
        /// </summary>
        private int? lastPoints;
        private int? lastKills;

        /// <summary>
        /// Both start at -999 so the first non-matching SetWind call registers as a change.
        /// </summary>
        private float currentWind = -999;
        private float targetWind = -999;
        private float windChangeStartTime;

        private void Awake()
        {
            AssertNotNull(
                whiteTimerGameObject,
                redTimerGameObject,
                ammoGameObject,
                pointsGameObject,
                killsGameObject,
                whiteTimerText,
                redTimerText,
                pointsText,
                killsText
            );

            whiteTimerGameObject.SetActive(false);
            redTimerGameObject.SetActive(false);
            ammoGameObject.SetActive(false);
            pointsGameObject.SetActive(false);
            killsGameObject.SetActive(false);
            deathGameObject.SetActive(false);

            pauseButton.onClick.AddListener(() =>
            {
                if (onPauseButtonClicked != null)
                    onPauseButtonClicked();
            });
        }

        public void ShowTimer(float timeRemaining)
        {
            // Only values from 0 to 60 seconds are shown; outside that range the previous display
            // is left unchanged, not hidden. For example, 75 changes nothing.
            if (timeRemaining < 0 || timeRemaining > 60)
                return;

            string text = RankingsHelper.FormatTime(timeRemaining);

            // Above 5 seconds the white timer shows; 5 or less switches to red, so 5.0 is red.
            if (timeRemaining > 5)
            {
                redTimerGameObject.SetActive(false);
                whiteTimerGameObject.SetActive(true);
                whiteTimerText.text = text;
            }
            else
            {
                redTimerGameObject.SetActive(true);
                whiteTimerGameObject.SetActive(false);
                redTimerText.text = text;
            }
        }

        public void ShowAmmo(int ammo, int maxAmmo)
        {
            ammoGameObject.SetActive(true);
            // Shows the count as "x" followed by the ammo, for example "x3".
            arrowsText.text = "x" + ammo;
        }

        public void ShowPoints(int points, int targetPoints)
        {
            pointsGameObject.SetActive(true);
            pointsText.text = points + " / " + targetPoints;

            // Calls with 0, then 1, then 1 bump only on the second call.
            if (lastPoints.HasValue && lastPoints.Value != points)
                pointsAnimator.SetTrigger("Bump");

            this.lastPoints = points;
        }

        public void ShowKills(int kills, int targetKills)
        {
            killsGameObject.SetActive(true);
            killsText.text = kills + " / " + targetKills;

            if (lastKills.HasValue && lastKills.Value != kills)
                killsAnimator.SetTrigger("Bump");

            this.lastKills = kills;
        }
        
        public void SetWind(float wind)
        {
            if (this.targetWind != wind)
            {
                this.targetWind = wind;
                
                // Zero hides the indicator and snaps currentWind to it, so no animation runs. Any
                // other value shows it and restarts the animation timer.
                if (wind == 0)
                {
                    windGameObject.SetActive(false);
                    this.currentWind = this.targetWind;
                }
                else
                    windGameObject.SetActive(true);
                
                this.windChangeStartTime = Time.time;
            }
        }

        public void ShowDeathAnimation()
        {
            deathGameObject.SetActive(true);
        }

        private void FixedUpdate()
        {
            if (this.currentWind != this.targetWind)
            {
                // Progress goes from 0 at the change to 1 after windAnimationDuration; a change at
                // t = 10 gives 0.5 at t = 10.5.
                float progress = (Time.time - windChangeStartTime) / windAnimationDuration;
                // The easing always starts from 0, not from the previous wind, and updates
                // continue until the eased value exactly equals targetWind.
                this.currentWind = Easing.Ease(EaseType.OutBack, 0, targetWind, progress);
                RefreshWindScale();
            }
        }

        private void RefreshWindScale()
        {
            // Negative wind stretches only the left bar by its magnitude, so -0.4 scales windLeft
            // to 0.4 and collapses windRight. Positive wind does the opposite.
            if (currentWind < 0)
            {
                windLeft.localScale = new Vector3(-this.currentWind, 1, 1);
                windRight.localScale = new Vector3(0, 1, 1);
            }
            else
            {
                windLeft.localScale = new Vector3(0, 1, 1);
                windRight.localScale = new Vector3(this.currentWind, 1, 1);
            }
            
            // The first child gets the inverse of its bar's scale to keep its own size; a bar at
            // 0.4 gives the child 2.5. Collapsed bars are skipped to avoid dividing by zero.
            if (windLeft.localScale.x != 0)
                windLeft.GetChild(0).localScale = new Vector3(1 / windLeft.localScale.x, 1 / windLeft.localScale.y, 1 / windLeft.localScale.z);
            if (windRight.localScale.x != 0)
                windRight.GetChild(0).localScale = new Vector3(1 / windRight.localScale.x, 1 / windRight.localScale.y, 1 / windRight.localScale.z);
        }
    }
}

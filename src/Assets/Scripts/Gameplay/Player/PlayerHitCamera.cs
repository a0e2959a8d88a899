/*
 * Shows feedback where an arrow lands: a floating points label and a hit-camera view driven by an
 * animator. The hit camera is moved to the hit point, turned along the given direction and made
 * visible. Update then hides it when the left mouse button is held or the configured maximum
 * duration has passed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.Player {

    public class PlayerHitCamera : MonoBehaviour {

        public Animator runHitAnimator;

        public GameObject runHitTextContainer;
        public Text runHitText;

        public GameObject pointsPrefab;

        bool runHitCameraMode;
        float runHitCameraStartTime;

        public void StartHitCamera(Vector3 hitPoint, Vector3 hitDir) {
            ShowHitCamera(hitPoint, hitDir);
            // Only StartHitCameraWithPoints shows the text container, so it is hidden here to keep
            // an earlier score from lingering.
            runHitTextContainer.SetActive(false);
        }

        public void StartHitCameraWithPoints(Vector3 hitPoint, Vector3 hitDir, int points) {
            ShowHitCamera(hitPoint, hitDir);
            runHitTextContainer.SetActive(true);
            runHitText.text = points.ToString();
        }

        public void ShowPoints(Vector3 hitPoint, int points) {
            SpawnPoints(hitPoint, points);
        }

        void ShowHitCamera(Vector3 hitPoint, Vector3 hitDir) {
            runHitAnimator.SetBool("Visible", true);

            runHitAnimator.transform.position = hitPoint;
            runHitAnimator.transform.rotation = Quaternion.LookRotation(hitDir);

            runHitCameraMode = true;
            runHitCameraStartTime = Time.time;
        }

        void HideHitCamera() {
            runHitAnimator.SetBool("Visible", false);
            runHitCameraMode = false;
        }

        void SpawnPoints(Vector3 position, int points) {
            // The rotation points from the camera toward the label, so the label faces the same
            // way the camera looks at it.
            Quaternion rotation = Quaternion.LookRotation(position - Camera.main.transform.position);
            GameObject pointsObject = (GameObject)Instantiate(pointsPrefab, position, rotation);
            pointsObject.GetComponentInChildren<Text>().text = points.ToString();
        }

        void Update() {
            if (runHitCameraMode) {
                // Time.time is scaled time, so slow motion stretches runHitCameraMaxDuration in
                // real seconds.
                if (Input.GetMouseButton(0) || Time.time > runHitCameraStartTime + MonoBehaviourSingleton<GlobalConfig>.get.runHitCameraMaxDuration) {
                    HideHitCamera();
                }
            }
        }
    }
}

/*
 * Holds scene-wide gameplay tuning values on one MonoBehaviour reached through the singleton base,
 * as GlobalConfig.get in the arrow code. Values are plain serialized fields set in the Inspector
 * and read at the moment of use, so changes made during play take effect on the next read.
 */
using UnityEngine;
using Common.Utils;

namespace Gameplay
{
    public class GlobalConfig : MonoBehaviourSingleton<GlobalConfig>
    {
        public EaseType cameraFovZoomInEaseType;
        public EaseType cameraFovZoomOutEaseType;

        public int bestTargetPoints = 100;
        public AnimationCurve bestTargetPointsCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        public float beforeSuccessWaitDuration = 1f;
        public float beforeFailureWaitDuration = .5f;

        public float attackDistance = 2.0f;
        public float attackEndFactor = .9f;
        public AnimationCurve attackYCurve = AnimationCurve.Linear(0f, 0f, 2.0f, 1.0f);
        [Range(0f,1f)]
        public float dieTimeScale = 0.5f;

        [Header("Input")]
        public float rotationSpeed = 5f;
        public float weaponSmoothSpeed = 5f;
        public float weaponMaxShakeSize = 10f;
        [Header("Y: from 0 to 1, X: from 0 to autoShootTime")]
        public AnimationCurve weaponShakeFactorByTime = AnimationCurve.Linear(0, 0, 1, 1);

        public float arrowShootPower = 10f;
        public float arrowFlyingShakeFactor = 0.05f;

        /// <summary>
        /// The arrow only rewrites its shake angle while fewer than this many seconds have passed
        /// since impact; after that the last angle set stays.
        /// </summary>
        public float arrowHitShakeDuration = 0.5f;
        /// <summary>
        /// Each hit draws a length between this and the max. Elapsed time is divided by it inside
        /// the cosine, so a length of 0.5 gives a period of about 3.14 s.
        /// </summary>
        public float arrowHitShakeLengthMin = 0.5f;
        public float arrowHitShakeLengthMax = 1.5f;
        public float arrowHitShakePower = 0.5f;
        [Range(0, 3)]
        public float arrowHitShakeDamp = 0.5f;

        public float windMaxPower = 10f;
        public float runHitCameraMaxDuration = 2f;

        [Range(0, 100)]
        public int minPointsToDoubleBlood = 50;

        [Header("Main Camera Fov Animation")] public float cameraFovMain = 60f;
        public float cameraFovZoom = 40f;
        public float cameraFovZoomInDuration = 0.5f;
        public float cameraFovZoomOutDuration = 0.25f;

        public float enemyKnockoffDrag = 1f;
        public float enemyKnockoffAngularDrag = 0.5f;
        public float enemyKnockoffPower = 10f;
        public float enemyKnockoffTorquePower = 10f;
        public float enemyKnockoffMassCenterDown = 1f;
        public float enemyBoundingSphereRadius = 2f;

        public string seeOtherGamesAndroid = string.Empty;
        public string seeOtherGamesIOS = string.Empty;
        public string iOSAppId = string.Empty;
    }
}

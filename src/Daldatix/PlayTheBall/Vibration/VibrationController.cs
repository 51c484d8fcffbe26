/*
 * Exposes a static instance that plays a light haptic impact when the vibrate flag is set. It
 * initialises iOS haptics on Awake and releases them on OnDestroy.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace Daldatix.PlayTheBall.Vibration {
    public class VibrationController : MonoBehaviour {
        public static VibrationController instance { get; private set; }

        public bool vibrate { get; set; }

        void Awake() {
            // Each Awake overwrites the instance, so the last one awakened wins.
            instance = this;

            MMVibrationManager.iOSInitializeHaptics();
        }

        void OnDestroy() {
            MMVibrationManager.iOSReleaseHaptics();
        }

        // Light
        public void Impact() {
            // vibrate defaults to false, so nothing plays until it is set.
            if (vibrate == false)
                return;

            MMVibrationManager.Haptic(HapticTypes.LightImpact);
        }
    }
}

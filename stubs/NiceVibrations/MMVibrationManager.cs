// Stand-in for the NiceVibrations haptics plug-in: prints the vibration the device is asked for.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Failure, LightImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) { Debug.Log("[haptic] " + type); }
        public static void Vibrate() { Debug.Log("[haptic] Vibrate"); }

        // The iOS haptic engine's set-up and release: nothing to do here.
        public static void iOSInitializeHaptics() { }
        public static void iOSReleaseHaptics() { }
    }
}

// Stand-in for Nice Vibrations (namespace MoreMountains.NiceVibrations): there is no device to
// shake, so each haptic is logged.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection,
        Success,
        MediumImpact,
        HeavyImpact
    }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type)
        {
            Debug.Log("Haptic: " + type);
        }
    }
}

// Stand-in for the CandyCoded.HapticFeedback plug-in (a device's vibration): it logs the constant.
namespace CandyCoded.HapticFeedback
{
    public static class HapticFeedback
    {
        public static void PerformHapticFeedback(int _constant) => UnityEngine.Debug.Log("haptic: " + _constant);
    }
}

namespace CandyCoded.HapticFeedback.Android
{
    /// <summary>The Android platform's values for these feedback constants.</summary>
    public static class HapticFeedbackConstants
    {
        public const int VIRTUAL_KEY = 1;
        public const int CLOCK_TICK = 4;
        public const int CONFIRM = 16;
    }
}

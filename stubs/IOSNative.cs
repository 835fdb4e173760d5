// Stand-in for the iOS haptics plug-in (IOSNative): each haptic is logged; not the real plug-in.
using UnityEngine;

public enum HapticFeedbackTypes { LIGHT }

public static class IOSNative
{
    public static void StartHapticFeedback(HapticFeedbackTypes type)
    {
        Debug.Log("Haptic: " + type);
    }
}

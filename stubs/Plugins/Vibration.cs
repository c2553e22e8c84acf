// Stand-in for the device's haptics plugin: a vibration is logged.
using UnityEngine;

namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Medium,
        Heavy
    }
}

public static class Vibration
{
    public static void Vibrate(TapticPlugin.ImpactFeedback feedback)
    {
        Debug.Log("haptic: " + feedback);
    }
}

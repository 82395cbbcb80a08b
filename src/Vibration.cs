/*
 * Wraps the Android vibrator service for the game's haptic feedback. The static fields are looked
 * up the first time the class is used: the UnityPlayer class, then its current activity, then that
 * activity's vibrator service. They depend on each other, so their textual order must be kept.
 * isAndroid returns true, so every method calls into the vibrator.
 */
using UnityEngine;

public static class Vibration
{
    public static AndroidJavaClass unityPlayer =
        new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    public static AndroidJavaObject currentActivity =
        unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    /// <summary>
    /// Calling getSystemService with vibrator returns the Android Vibrator instance that every
    /// method below uses.
    /// </summary>
    public static AndroidJavaObject vibrator =
        currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");

    public static void Vibrate()
    {
        if (isAndroid())
          vibrator.Call("vibrate", 500L);
        else
          Handheld.Vibrate();
    }

    /// <summary>
    /// The length in milliseconds is passed unchanged to Android's vibrate(long) call.
    /// </summary>
    public static void VibrateL(long milliseconds)
    {
        if (isAndroid())  
        vibrator.Call("vibrate", milliseconds);
        else
        Handheld.Vibrate();
    }
    
    /// <summary>
    /// pattern and repeat go to Android's vibrate(long[], int), where repeat is the pattern index
    /// to loop from, or -1 for no repeat.
    /// </summary>
    public static void Vibrate(long[] pattern, int repeat)
    {
        if (isAndroid())
        vibrator.Call("vibrate", pattern, repeat);
        else
            Handheld.Vibrate();
    }

    /// <summary>
    /// The result comes only from isAndroid, not from querying the device.
    /// </summary>
    public static bool HasVibrator()
    {
        return isAndroid();
    }


    public static void Cancel()
    {
        if (isAndroid())
        vibrator.Call("cancel");
    }


    private static bool isAndroid()
    {
        return true;
    }
}

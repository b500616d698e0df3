/*
 * Opens the store page for the running platform. iPhone builds open an itms-apps link built from
 * the Apple store id, Android builds open a market link built from the package name, and every
 * other platform only logs an error. IsSupported reports the same two-platform split, so callers
 * can check it before offering the prompt. The preference key is shared with RateUs, which writes
 * the player's choice under it.
 */
using UnityEngine;

public class RateUsHelper {
    //===========================================================================================
    static readonly string APPLE_STORE_ID   = "YOUR_APPLE_STORE_ID";
    static readonly string FREE_APPLE_STORE_ID = "YOUR_FREE_APPLE_STORE_ID";

    static readonly string ANDROID_PACKAGE_NAME = "YOUR_ANDROID_PACKAGE_NAME";
    static readonly string FREE_ANDROID_PACKAGE_NAME = "YOUR_FREE_ANDROID_PACKAGE_NAME";

    public static readonly string PREF_KEY_RATEDORNEVER = "RatedOrNever";

    //===========================================================================================
    public static void RateUs() {
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            Application.OpenURL("itms-apps://itunes.apple.com/app/id" + APPLE_STORE_ID);
        } else if(Application.platform == RuntimePlatform.Android) {
            Application.OpenURL("market://details?id=" + ANDROID_PACKAGE_NAME);
        } else {
            Debug.LogError("Rate Us not supported on this platform");
        }
    }

    //===========================================================================================
    public static void OpenPaidAppPage() {
        // Builds the same links as RateUs, from the same two constants.
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            Application.OpenURL("itms-apps://itunes.apple.com/app/id" + APPLE_STORE_ID);
        } else if(Application.platform == RuntimePlatform.Android) {
            Application.OpenURL("market://details?id=" + ANDROID_PACKAGE_NAME);
        } else {
            Debug.LogError("Open Paid App not supported on this platform");
        }
    }

    //===========================================================================================
    public static bool IsSupported() {
        // Returns true only for Android and iPhone players, so editor and desktop runs return
        // false.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
          return true;
        return false;
    }
}

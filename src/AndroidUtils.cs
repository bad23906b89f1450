/*
 * Reads the Android API level from the platform's Build.VERSION class through Unity's Java bridge.
 */
using UnityEngine;

public class AndroidUtils : MonoBehaviour
{

    public static int getSDKInt()
    {
        using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
            return version.GetStatic<int>("SDK_INT");
    }
}

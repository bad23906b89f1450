/*
 * Returns the device's default language code by calling
 * java.util.Locale.getDefault().getLanguage() through Unity's Android Java bridge.
 */
using UnityEngine;
using SmartLocalization;

public class LocalizationManager : MonoBehaviour
{
	public static string getCurrentLanguage ()	
	{
		AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");
		AndroidJavaObject defloc = localeClass.CallStatic<AndroidJavaObject>("getDefault", new object[0]);
		return defloc.Call<string>("getLanguage", new object[0]);
	}
}

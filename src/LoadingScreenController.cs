/*
 * On Awake, applies the current language and shows the localized "loading" text.
 */
using UnityEngine;
using SmartLocalization;
using MadLevelManager;

public class LoadingScreenController : MonoBehaviour
{
	void Awake()
	{
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.ChangeLanguage (LocalizationManager.getCurrentLanguage());
		GameObject.Find ("text").GetComponent<MadLevelManager.MadText> ().text = languageManager.GetTextValue ("loading");
	}
}

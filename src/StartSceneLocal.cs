/*
 * Switches localization to the device language, then sets the start_game_text TextMesh to its
 * localized string, so the lookup uses the new language.
 */
using UnityEngine;
using SmartLocalization;

public class StartSceneLocal : MonoBehaviour
{

	void Start () 
	{
		LanguageManager.Instance.ChangeLanguage(LocalizationManager.getCurrentLanguage());
        GameObject gameText = GameObject.Find("start_game_text");
        gameText.GetComponent<TextMesh>().text = LanguageManager.Instance.GetTextValue("start_game_text");
	}
	
}

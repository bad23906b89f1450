/*
 * Sets the language from the device locale, then fills the texts of the Location 1 and coming_soon
 * objects from their new_text_property child. Both objects must exist in the scene.
 */
using UnityEngine;
using SmartLocalization;
using MadLevelManager;

public class GroupLevelsLocal : MonoBehaviour
{

	void Start ()
	{
        // The language must be switched first, or the lookups below would return the previous
        // language's text.
        LanguageManager.Instance.ChangeLanguage(LocalizationManager.getCurrentLanguage());
        GameObject locationGO = GameObject.Find("Location 1");
        MadText loction = locationGO.transform.FindChild("new_text_property").GetComponent<MadText>();
        loction.text = LanguageManager.Instance.GetTextValue("location");
        GameObject comingSoon = GameObject.Find("coming_soon");
        MadText commingSoonTxt = comingSoon.transform.FindChild("new_text_property").GetComponent<MadText>();
        commingSoonTxt.text = LanguageManager.Instance.GetTextValue("coming_soon");
	}
	
}

/*
 * Keeps the sibling UI Text showing the localized value of localizedKey. Start subscribes to
 * language changes, and OnDestroy unsubscribes only while a manager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour 
	{
		Text textObject;

		public string localizedKey = "INSERT_KEY_HERE";
		
		void Start()
		{
			textObject = GetComponent<Text>();
			
			LanguageManager languageManager = LanguageManager.Instance;
			
			languageManager.OnChangeLanguage += OnChangeLanguage;
			// Called directly so the text is set before any language change happens.
			OnChangeLanguage(languageManager);
		}
		void OnDestroy()
		{
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}
		
		void OnChangeLanguage(LanguageManager languageManager)
		{
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}

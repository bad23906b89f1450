// Replacement for the SmartLocalization plug-in: texts by key from a language file
// (Assets/Resources/Localization/<code>.txt, one "key=value" a line), English unless changed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get {
                if (instance == null) {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        /// <summary>Loads the language's file; where there is none, the current language stays.</summary>
        public void ChangeLanguage(string languageCode)
        {
            TextAsset file = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (file == null) {
                return;
            }
            texts = file.text.Split('\n').Where(l => l.Contains('='))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).TrimEnd('\r'));
            if (OnChangeLanguage != null) {
                OnChangeLanguage(this);
            }
        }

        /// <summary>null for an unknown key.</summary>
        public string GetTextValue(string key)
        {
            string value;
            return texts.TryGetValue(key, out value) ? value : null;
        }
    }
}

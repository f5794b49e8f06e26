// Stand-in for Smart Localization (SmartLocalization.LanguageManager, SmartCultureInfo): loads the language text
// that ships with the game and answers its keys. Each language is one Resources text asset,
// src/Resources/SmartLocalizationLanguage/Language.<code>.json (as Smart Localization names its files), holding one
// JSON object of key -> text. The supported languages are the files there; their names come from .NET's culture
// data. "en" (else the first file) is loaded when the manager is made; ChangeLanguage to a language with no file
// keeps the current one. GetTextValue answers null for a key the loaded language lacks. The manager outlives scene loads.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;

        public SmartCultureInfo(string languageCode, string englishName, string nativeName)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
            this.nativeName = nativeName;
        }
    }

    public class LanguageManager : MonoBehaviour
    {
        const string Folder = "SmartLocalizationLanguage";
        const string FilePrefix = "Language.";
        const string DefaultLanguage = "en";

        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();
        string loadedLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                    DontDestroyOnLoad(instance.gameObject);
                    var languages = instance.GetSupportedLanguages();
                    var first = languages.FirstOrDefault(l => l.languageCode == DefaultLanguage) ?? languages.FirstOrDefault();
                    if (first != null) instance.ChangeLanguage(first);
                }
                return instance;
            }
        }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            var list = new List<SmartCultureInfo>();
            foreach (var asset in Resources.LoadAll<TextAsset>(Folder).OrderBy(a => a.name))
            {
                if (!asset.name.StartsWith(FilePrefix)) continue;
                string code = asset.name.Substring(FilePrefix.Length);
                string englishName = code, nativeName = code;
                try
                {
                    var culture = CultureInfo.GetCultureInfo(code);
                    englishName = culture.EnglishName;
                    nativeName = culture.NativeName;
                }
                catch (CultureNotFoundException) { }
                list.Add(new SmartCultureInfo(code, englishName, nativeName));
            }
            return list;
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo) { ChangeLanguage(cultureInfo.languageCode); }

        public void ChangeLanguage(string languageCode)
        {
            if (languageCode == loadedLanguage) return;
            var asset = Resources.Load<TextAsset>(Folder + "/" + FilePrefix + languageCode);
            if (asset == null)
            {
                Debug.LogError("LanguageManager: no language file for " + languageCode);
                return;
            }
            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            loadedLanguage = languageCode;
        }

        public string GetTextValue(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : null;
        }
    }
}

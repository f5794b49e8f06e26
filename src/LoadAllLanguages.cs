using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Picks the language to show: the one saved in the loaded profile when the game ships it,
/// otherwise the device's system language when the game ships it, otherwise English.
/// </summary>
public static class LoadAllLanguages
{
	const string DefaultLanguageCode = "en";

	public static string GetLanguageCode()
	{
		List<SmartCultureInfo> supported = LanguageManager.Instance.GetSupportedLanguages();

		if (Secure.PlayerProfile.Instance != null && !string.IsNullOrEmpty(Secure.PlayerProfile.Instance.currentLanguage))
		{
			string saved = Secure.PlayerProfile.Instance.currentLanguage;
			if (supported.Exists(l => l.languageCode == saved))
			{
				return saved;
			}
		}

		// SystemLanguage names read like the English names without spaces or brackets:
		// "ChineseSimplified" matches "Chinese (Simplified)", "Portuguese" matches "Portuguese (Brazil)".
		string system = Application.systemLanguage.ToString();
		foreach (SmartCultureInfo language in supported)
		{
			string englishName = language.englishName.Replace(" ", "").Replace("(", "").Replace(")", "");
			if (englishName.StartsWith(system))
			{
				return language.languageCode;
			}
		}

		return DefaultLanguageCode;
	}
}

using System;
using SmartLocalization;
using UnityEngine;

public class Localization
{
	private static Localization _instance;
	private LanguageManagerUtil lang;
	
	public Localization ()
	{
	}

	public static Localization Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Localization();
				MonoBehaviour.DontDestroyOnLoad(SmartLocalization.LanguageManager.Instance.gameObject);
			}

			return _instance;
		}
	}

	//format [replace]....ex:Mana: [cost]
    public string GetFormatedText(string key, string[] replace, string[] with)
    {
        if (replace.Length != with.Length)
        {
            Debug.LogError("Invalid replace with " + key);
        }

        string template = GetText(key);
        for (int i = 0; i < replace.Length; i++)
        {
			template = template.Replace("[" + replace[i] + "]", with[i]);
        }

        return template;
    }

	/// <summary>
	/// Gets the formated text with a default back up if localization string is not found.
	/// </summary>
	/// <returns>The formated text.</returns>
	/// <param name="key">Key.</param>
	/// <param name="defaultTemplate">Default template.</param>
	/// <param name="replace">Replace.</param>
	/// <param name="with">With.</param>
	public string GetFormatedText(string key, string defaultTemplate, string[] replace, string[] with)
	{
		if (replace.Length != with.Length)
		{
			Debug.LogError("Invalid replace with " + key);
		}

		string template = HasKey(key) ? GetText(key) : defaultTemplate;

		for (int i = 0; i < replace.Length; i++)
		{
			template = template.Replace("[" + replace[i] + "]", with[i]);
		}
		
		return template;
	}

    public string TestFormatedText(string template, string[] replace, string[] with)
    {
        if (replace.Length != with.Length)
        {
            Debug.LogError("Invalid replace with " + template);
        }

        for (int i = 0; i < replace.Length; i++)
        {
            template = template.Replace("[" + replace[i] + "]", with[i]);
        }

        return template;
    }

    public string GetFormatedText(string key, string replace, string with)
    {
        string template = GetText(key);
        template = template.Replace("[" + replace + "]", with);

        return template;
	}

	/// <summary>
	/// Gets the formated text with a default back up if localization string is not found.
	/// </summary>
	/// <returns>The formated text.</returns>
	/// <param name="key">Key.</param>
	/// <param name="defaultTemplate">Default template.</param>
	/// <param name="replace">Replace.</param>
	/// <param name="with">With.</param>
	public string GetFormatedText(string key, string defaultTemplate, string replace, string with)
	{
		string template = HasKey(key) ? GetText(key) : defaultTemplate;
        template = template.Replace("[" + replace + "]", with);
		
		return template;
	}

	public bool HasKey(string key)
	{
		return SmartLocalization.LanguageManager.Instance.GetTextValue(key) != null;
	}
    
    public string GetText(string key, string defaultValue=null)
    {
        try
        {
            key = key.Trim(); // remove extra white spaces, which cause str not to match, although one under the mouse looks the same
            string text = null;
            text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);

            if (text != null)
            {
                text = text.Replace("&amp;", "&");
                text = text.Replace("&apos;", "'");
                return text;
            }
            else
            {
                if (defaultValue != null)
                    return defaultValue;

                return "ERR:" + key;
            }
        }
        catch (Exception)
        {
            return "ERR:" + key;
        }
    }
}

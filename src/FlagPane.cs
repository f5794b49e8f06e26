/*
 * A single language option in the picker. Init shows the native name and the flag, joins the
 * dialog's toggle group and turns on for the profile's current language. Turning it on switches
 * the language, stores and saves the choice, and reloads MenusScene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Renromex.Framework.Utils;
using Secure;
using SmartLocalization;

public class FlagPane : MonoBehaviour
{
    public Image flagImg;
    public Image flagOnImg;
    public TextMeshProUGUI languageTxt;
    public Toggle selectLanguageBtn;
    SmartCultureInfo language;

    void Awake()
    {
    }

    public void Init(SmartCultureInfo language, Sprite flagSprite = null)
    {
        this.language = language;
        languageTxt.text = language.nativeName;
        selectLanguageBtn.group = Menus.Instance.languagePickDialog.languageButtonGroup;
        // isOn is set before the listener is added, so this initial state does not trigger a
        // language change.
        selectLanguageBtn.isOn = PlayerProfile.Instance.currentLanguage == language.languageCode;
        selectLanguageBtn.onValueChanged.AddListener(SelectLanguageClicked);

        // The sprite path is built from the language code.
        flagImg.sprite = ResourcesHelper.Load<Sprite>("Flags/flag-" + language.languageCode);
    }

    void SelectLanguageClicked(bool isOn)
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);
        
        // Only switching on acts; a flag turned off because another in the group was chosen just
        // plays the click sound.
        if(isOn)
        {
            LanguageManager.Instance.ChangeLanguage(language);
            PlayerProfile.Instance.currentLanguage = language.languageCode;
            flagOnImg.gameObject.SetActive(true);
            PlayerProfile.Instance.Save(false);
            NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("MenusScene", true, false);
    }
        
    }
}

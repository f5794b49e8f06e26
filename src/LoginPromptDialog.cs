/*
 * Shows a localized login prompt whose reward line names the player's Cleric hero; Open and the
 * close button simply show and hide it through the base Menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoginPromptDialog : Menu 
{
   
    public Button closeBtn;
    public Button loginBtn;

    public TextMeshProUGUI titleTxt;
    public TextMeshProUGUI rewardTxt;
    public TextMeshProUGUI loginBtnTxt;

    // Use this for initialization
    void Awake()
    {
        closeBtn.onClick.AddListener(BackClicked);

        titleTxt.text = Localization.Instance.GetText("LoginPromptDlg.Title");
        // Texts are filled once in Awake, so the Cleric's name is read when the dialog is first
        // created, not on each Open.
        rewardTxt.text = Localization.Instance.GetFormatedText("LoginPromptDlg.Reward", "HeroName", Secure.PlayerProfile.Instance.GetHero(UnitCode.Cleric).Name);
        loginBtnTxt.text = Localization.Instance.GetText("LoginPromptDlg.LoginBtn");
    }

    public void Open()
    {
        Show();
    }

    override public void BackClicked()
    {
        Hide();
    }
}

/*
 * A menu that shows the boss portal rules. Awake wires the close button to hide it, and Open shows
 * it and then fills the title and five tips from localized text, so a change of language applies
 * each time it opens.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BossPortalInfoDialog : Menu
{
    public Button closeBtn;

    public TextMeshProUGUI tip1Txt;
    public TextMeshProUGUI tip2Txt;
    public TextMeshProUGUI tip3Txt;
    public TextMeshProUGUI tip4Txt;
    public TextMeshProUGUI tip5Txt;
    public TextMeshProUGUI titleTxt;

    void Awake()
    {
        closeBtn.onClick.AddListener(BackClicked);
    }

    public void Open()
    {
        Show();

        DisplayTips();
    }

    void DisplayTips()
    {
        titleTxt.text = Localization.Instance.GetText("BossPortalDlg.Title");
        tip1Txt.text = Localization.Instance.GetText("BossPortalDlg.Info0");
        tip2Txt.text = Localization.Instance.GetText("BossPortalDlg.Info1");
        tip3Txt.text = Localization.Instance.GetText("BossPortalDlg.Info2");
        tip4Txt.text = Localization.Instance.GetText("BossPortalDlg.Info3");
        tip5Txt.text = Localization.Instance.GetText("BossPortalDlg.Info4");
    }

    /// <summary>
    /// Closing only hides the menu, and the text stays as it is until the next Open.
    /// </summary>
    public override void BackClicked()
    {
        Hide();
    }
}

/*
 * Shows a localized info dialog with a title and a list of tips, and hides it when OK or back is
 * pressed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TowerInfoDialog : Menu
{
    public Button okBtn;
    public TextMeshProUGUI lblTitle;
    public System.Collections.Generic.List<TextMeshProUGUI> lblTips;

    private void Awake()
    {
        okBtn.onClick.AddListener(BackClicked);
        lblTitle.text = Localization.Instance.GetText("Tower.InfoDlg.Title");
        
        // Set tips
        for (int i = 0; i < lblTips.Count; i++)
        {
            // The tip key comes from the list position, so the first label gets
            // "Tower.InfoDlg.Tip.0".
            lblTips[i].text = Localization.Instance.GetText("Tower.InfoDlg.Tip." + i);
        }
    }

    public void Open()
    {
        Show();
    }

    public override void BackClicked()
    {
        Hide();
    }
}

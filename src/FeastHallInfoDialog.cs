/*
 * An info dialog: Awake fills the title and each info label from numbered localization keys, and
 * OK or back simply hides it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FeastHallInfoDialog : Menu
{
    public Button okBtn;
    public TextMeshProUGUI lblTitle;
    public List<TextMeshProUGUI> lblInfo;

    void Awake()
    {
        lblTitle.text = Localization.Instance.GetText("FeastHallInfoDlg.Title");

        for (int i = 0; i < lblInfo.Count; i++)
        {
            // Label i reads the key with suffix i, so list order decides each label's text.
            lblInfo[i].text = Localization.Instance.GetText("FeastHallInfoDlg.Info" + i);
        }

        okBtn.onClick.AddListener(BackClicked);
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

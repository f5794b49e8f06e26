/*
 * Base for the newer event panes listed by EventPanelNew. Awake labels the go button and routes
 * its clicks to the virtual GoBtnClicked. Subclasses override UpdatePane to refresh their text,
 * toggle their GameObject through Show and Hide, and return whether they are visible.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EventPaneNew : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;

    public Button goBtn;
    public TextMeshProUGUI lblGoBtn;

    void Awake()
    {
        this.lblGoBtn.text = Localization.Instance.GetText("EventsDlg.GoBtn", null);
        this.goBtn.onClick.AddListener(this.GoBtnClicked);
    }

    protected void Show()
    {
        gameObject.SetActive(true);
    }

    protected void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true when the pane is visible. The panel counts these results to decide whether to
    /// show itself.
    /// </summary>
    public virtual bool UpdatePane()
    {
        return false;
    }

    protected virtual void GoBtnClicked()
    {

    }
}

/*
 * Shows one event reward bracket as a labelled button. Init stores the display type and bracket
 * and writes the label for that type. Start subscribes the click handler and OnDestroy
 * unsubscribes it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class EventRewardButton : MonoBehaviour
{
    public Button btn;
    public TextMeshProUGUI lbl;

    public SKUEventRewardBracket rewardBracket;
    [HideInInspector]
    public EventRewardPanelDisplayType displayType;

    /// <summary>
    /// Both fields are stored before the label null check, so a button without a label still
    /// carries its type and bracket. With threshold 0.1 under CatacombEvent the label reads Top
    /// 10%, because the 0% format multiplies by 100. With threshold 1 under CatacombMilestone it
    /// reads 1 Point, and any other value takes the plural.
    /// </summary>
    public void Init(EventRewardPanelDisplayType displayType, SKUEventRewardBracket rewardBracket)
    {
        this.displayType = displayType;
        this.rewardBracket = rewardBracket;
        if (lbl == null)
        {
            return;
        }
        switch (displayType)
        {
            case EventRewardPanelDisplayType.CatacombEvent:
                lbl.text = "Top " + rewardBracket.threshold.ToString("0%");
                break;
            case EventRewardPanelDisplayType.CatacombMilestone:
                lbl.text = rewardBracket.threshold.ToString("N0") + " Point" + (rewardBracket.threshold == 1 ? string.Empty : "s");
                break;
            case EventRewardPanelDisplayType.PvPTower:
                lbl.text = "Top " + rewardBracket.threshold.ToString("0%");
                break;
            case EventRewardPanelDisplayType.WizardTowerMilestone:
                lbl.text = "Floor " + rewardBracket.threshold.ToString("N0");
                break;
            default:
                Debug.LogError("Unknown type " + displayType);
                break;
        }
    }

    public void Awake()
    {
        
    }

    public void Start()
    {
        btn.onClick.AddListener(OnBtnClick);
    }

    private void OnBtnClick()
    {
        
    }

    public void OnDestroy()
    {
        btn.onClick.RemoveListener(OnBtnClick);
    }
}

/*
 * Fills a boss card with the boss's name, its menu icon and an HP bar measured against the unit's
 * maximum HP at its lowest level.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Secure;

public class BossPortalIconPane : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI lblBossHP;
    public Slider sldHp;


    public void Display(UnitCode unitCode, int hp)
    {
        var unitAsset = DataAsset.Instance.def.GetUnit(unitCode);
        int maxHp = unitAsset.GetMaxHP(unitAsset.minLevel);
        lblBossHP.text = hp.ToString("N0") + "/" + maxHp.ToString("N0");
        lblTitle.text = unitAsset.UnitName;
        // Setting the maximum before the value keeps the slider from clamping hp to an older,
        // smaller maximum.
        sldHp.maxValue = maxHp;
        sldHp.value = hp;

        icon.sprite = unitAsset.GetBossMenuIcon();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

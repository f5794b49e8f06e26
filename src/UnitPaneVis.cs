using Secure;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class UnitPaneVis : MonoBehaviour {
    public HeroStatusVis statusVisPrefab;   //this vis is for hero specific info like level, exp, progress. and status (training, questing)
    public UnitNotificationVis notificationVisPrefab;   //this vis is for hero, it shows if they are new, and if can be promoted

    public Image rarityBG;
    public Image image;
    public Image rarityGem;
    public Image rarityBorder;
    public TextMeshProUGUI levelTxt;
    public StarDisplay starDisplay;
    public GameObject isNewImg;
    public GameObject isNewRibbon;
    public TextMeshProUGUI lblNew;

    //for selling, packing, etc
    public GameObject checkBox;
    public GameObject checkBoxTick;
    public bool markedForSale = false;

    [HideInInspector]
    public Unit unit;
    [HideInInspector]
    public HeroStatusVis statusVis = null;      //holds statusVis instance if any
    [HideInInspector]
    public UnitNotificationVis notificationVis = null;   //holds notificationVis instance if any

    public void Awake()
    {
        lblNew.text = Localization.Instance.GetText("CraftListDlg.Item.New");
    }

    public void Init(bool flipX = false, float scale = 1f)
    {
        GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
        FlipImage(flipX);
    }

    public void ShowStatus(bool value)  //whether to show extra info like the level and exp stuff
    {
        //spawn the vis for status if it does not exist
        if (value && statusVis == null)
        {
            statusVis = Instantiate(statusVisPrefab);
            statusVis.transform.SetParent(this.transform, false);
        }

        if(statusVis != null)
            statusVis.disabled = !value;    //show or hide the vis
    }

    public void ShowNotification(bool value)    //shows the new and promote status
    {
        if(value && notificationVis == null)
        {
            notificationVis = Instantiate(notificationVisPrefab);
            notificationVis.transform.SetParent(this.transform, false);
        }

        if(notificationVis != null)
            notificationVis.gameObject.SetActive(value);    //show or hide the vis
    }

    public void FlipImage(bool value)
    {
        image.GetComponent<RectTransform>().localScale = new Vector3(value ? -1 : 1, 1, 1);
    }

    public void SetUnit(Unit unit)
    {
        this.unit = unit;
        if(statusVis)
            statusVis.SetUnit(unit);

        if(notificationVis)
            notificationVis.SetUnit(unit);

        UpdateSellVis();

        UpdateVis();
    }

    public void UpdateVis()
    {
        if(unit == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        image.sprite = unit.Icon;
        rarityBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)unit.Rarity];
        rarityGem.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)unit.Rarity];
        rarityBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)unit.Rarity];

        levelTxt.text = Localization.Instance.GetFormatedText("Heroes.HeroesDlg.HeroLevel", "Level", unit.level.ToString());

        //star level
        if(unit is Hero)
        {
            starDisplay.gameObject.SetActive(true);
            starDisplay.SetStars((int)(unit as Hero).soulLevel);
        }
        else
        {
            starDisplay.gameObject.SetActive(false);
        }
        
        if(unit.isNew)
        {
            isNewImg.SetActive(true);
            isNewRibbon.SetActive(true);
        }
        else
        {
            isNewImg.SetActive(false);
            isNewRibbon.SetActive(false);
        }
    }

    public void SetDisabledView(bool value)
    {
        //grab the state color and enable it
        StateColor state = this.GetComponent<StateColor>();
        if(state != null)
        {
            state.SetOn(value);
        }

        //grab all state colors and set state
        StateColor[] stateArray = this.GetComponentsInChildren<StateColor>();	//gets state color components on children as well
        foreach(StateColor s in stateArray)
        {
            s.SetOn(value);
        }
    }

    public void SetUnitSeen()
    {
        //let unit know it has been seen
        unit.SetSeen();

        isNewImg.SetActive(false);
        isNewRibbon.SetActive(false);
    }

    public void UpdateSellVis()
    {
        if(checkBox == null)
            return;
        else
        {
            checkBox.SetActive(Menus.Instance.towerMenu.sellMode);
            checkBoxTick.SetActive(false);
        }
    }

    public void ResetStatus()
    {
        markedForSale = false;
    }

}

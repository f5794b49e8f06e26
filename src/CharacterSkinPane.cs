/*
 * Shows one skin tile in the skins dialog. InitPane binds a Skin and loads its still image, and
 * UpdateVis chooses between the equip state and the buy state, with sale prices and countdown,
 * prerequisite lock and new badge. Buying goes through the store controller's callback; on success
 * the skin is purchased, equipped, applied to the profile and saved. Equipping makes the dialog
 * redraw every pane, so only the equipped skin shows Equipped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class CharacterSkinPane : MonoBehaviour
{
    public TextMeshProUGUI titleTxt;
    public RawImage heroImg;
    public Image rarityBGImg;

    public Button buyBtn;
    public TextMeshProUGUI buyBtnTxt;

    public Button equipBtn;
    public TextMeshProUGUI equipBtnTxt;
    public Animator equipSkinAnimator;

    public GameObject lockedObj;
    public TextMeshProUGUI lockedTxt;

    public GameObject saleObj;
    public TextMeshProUGUI saleTxt;
    public TextMeshProUGUI saleTimeTxt;
    public TextMeshProUGUI newPriceTxt;
    public TextMeshProUGUI oldPriceTxt;

    public GameObject newObj;
    public GameObject bannerObj;

    Skin skin;
    ShopItemDef shopItemDef;

    /// <summary>
    /// Records whether the repeating sale timer is running, so UpdateVis never starts a second one.
    /// </summary>
    bool eventAdded;

    void Awake()
    {
        buyBtn.onClick.AddListener(BuySkin);
        equipBtn.onClick.AddListener(EquipSkin);
    }

    public void InitPane(Skin skin)
    {
        this.skin = skin;
        titleTxt.text = skin.GetName();

        // Hides the banner for the skin type with enum value 0 or UnitSkin.None.
        if ((int)skin.skinType == 0 || skin.skinType == UnitSkin.None)
        {
            bannerObj.SetActive(false);
        }

        LoadHeroImg();
    }

    void LoadHeroImg()
    {
        var sprite = skin.hero.unitAsset.GetStillSprite(skin.skinType);

        // Hides the portrait rather than showing an empty texture when the skin has no still
        // sprite.
        if (sprite == null)
        {
            heroImg.gameObject.SetActive(false);
            return;
        }

        heroImg.gameObject.SetActive(true);

        heroImg.texture = sprite.texture;
    }

    public void UpdateVis()
    {
        // Resets the lock, sale and new overlays first; the branches below only turn on what
        // applies.
        lockedObj.SetActive(false);
        saleObj.SetActive(false);
        newObj.SetActive(false);

        if (skin.purchased)
        {
            // Once the skin is bought, the sale countdown is no longer needed.
            if (eventAdded)
            {
                CancelInvoke("UpdateTimer");
                eventAdded = false;
            }

            buyBtn.gameObject.SetActive(false);
            equipBtn.gameObject.SetActive(true);

            if (skin.IsEquipped())
            {
                equipBtn.interactable = false;
                equipBtnTxt.text = Localization.Instance.GetText("CharacterSkin.Equipped");
            }
            else
            {
                equipBtn.interactable = true;
                equipBtnTxt.text = Localization.Instance.GetText("CharacterSkin.EquipBtn");
            }
        }
        else
        {
            buyBtn.gameObject.SetActive(true);
            equipBtn.gameObject.SetActive(false);

            if (skin.IsOnSale())
            {
                // During a sale, shopItemDef holds the sale item, which is what BuySkin charges;
                // the regular item supplies only the struck-out old price.
                shopItemDef = DataAsset.Instance.def.GetShopItem(skin.skinDef.saleShopID);
                saleObj.SetActive(true);
                buyBtnTxt.gameObject.SetActive(false);
                newPriceTxt.text = shopItemDef.GetCostString();

                ShopItemDef shopItem = DataAsset.Instance.def.GetShopItem(skin.skinDef.shopID);
                oldPriceTxt.text = shopItem.GetCostString();

                saleTxt.text = Localization.Instance.GetText("CharacterSkin.OnSale");
                saleTimeTxt.text = Localization.Instance.GetText("CharacterSkin.SaleEndsIn") + " " + TimeUtils.TimeRemainingToTKFormat(TimeUtils.GetTimeRemainning(skin.skinSale.endDate));

                if (!eventAdded)
                {
                    InvokeRepeating("UpdateTimer", 1f, 1f);
                    eventAdded = true;
                }
            }
            else
            {
                shopItemDef = DataAsset.Instance.def.GetShopItem(skin.skinDef.shopID);

                buyBtnTxt.gameObject.SetActive(true);
                buyBtnTxt.text = shopItemDef.GetCostString();
            }

            // A skin whose prerequisite skin is not owned stays visible but cannot be bought, and
            // names the skin it needs.
            if (skin.IsPreReqLocked())
            {
                lockedObj.SetActive(true);
                lockedTxt.text = Localization.Instance.GetFormatedText("CharacterSkin.PurchasePrereq", "SkinName", skin.GetPreReqSkinName());
                buyBtn.interactable = false;
            }
            else
            {
                lockedObj.SetActive(false);
                buyBtn.interactable = true;
            }
        }

        // The badge shows only on the first UpdateVis after a skin becomes unseen; after that the
        // skin is marked seen, so any later refresh hides the badge.
        newObj.SetActive(skin.seen == false);
        skin.seen = true;
    }

    void UpdateTimer()
    {
        TimeSpan span = TimeUtils.GetTimeRemainning(skin.skinSale.endDate);

        // When the sale has ended, the timer stops and UpdateVis redraws the pane with the price
        // it now reports.
        if (span.Ticks <= 0)
        {
            CancelInvoke("UpdateTimer");
            eventAdded = false;
            UpdateVis();
            return;
        }

        saleTimeTxt.text = Localization.Instance.GetText("CharacterSkin.SaleEndsIn") + " " + TimeUtils.TimeRemainingToTKFormat(span);
    }

    /// <summary>
    /// Stops the timer while the pane is hidden; UpdateVis restarts it if the sale is still
    /// running.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke("UpdateTimer");
        eventAdded = false;
    }

    /// <summary>
    /// Disables this pane and the whole dialog while the store request runs, and turns both back on
    /// in the callback whatever the result.
    /// </summary>
    void BuySkin()
    {
        if (skin.purchased) return;

        TheHonestMerchant.SetMetaData(shopItemDef, skin.hero.unitCode);

        buyBtn.interactable = false;
        Menus.Instance.characterSkinsDialog.SetInteractable(false);

        StoreHelper.storeController.TryPurchaseItem(shopItemDef.uid, delegate (bool result, string msg)
        {
            if (result)
                PurchaseSuccess();

            buyBtn.interactable = true;
            Menus.Instance.characterSkinsDialog.SetInteractable(true);
        });
    }

    /// <summary>
    /// EquipSkin saves and refreshes all panes first, then the purchase is applied and the profile
    /// is saved again with true.
    /// </summary>
    void PurchaseSuccess()
    {
        skin.Purchase();
        EquipSkin();

        TheHonestMerchant.ApplyPurchase(shopItemDef, new LootSet(false, AnalyticsManager.LootSources.Shop));
        Secure.PlayerProfile.Instance.Save(true);
    }

    void EquipSkin()
    {
        skin.Equip();
        equipSkinAnimator.SetTrigger("SkillUp");

        SoundManager.PlaySFX(AudioEffectType.UI_EQUIPARMOR);
        SoundManager.PlaySFX(AudioEffectType.UI_LEVELUP);
        Secure.PlayerProfile.Instance.Save(false);

        Menus.Instance.characterSkinsDialog.RefreshSkinPaneDisplay();
    }
}

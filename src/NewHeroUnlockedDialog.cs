/*
 * Presents a newly unlocked hero: Open stores the hero, shows the dialog and fills in name, rarity
 * visuals, role, description and flavour text. The shared character preview in GameController is
 * switched on whenever this object is enabled and off when it is disabled, so the preview runs
 * only while the dialog is active.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class NewHeroUnlockedDialog : Menu 
{

    public TextMeshProUGUI heroNameTxt;
    public TextMeshProUGUI descTxt;
    public TextMeshProUGUI heroRarityTxt;
    public TextMeshProUGUI flavourTxt;
    public Image bgGlow;
    public RawImage charImg;
    public Image rarityGem;
    public Image rarityBanner;
    public TextMeshProUGUI lblUnitRole;

    private Hero hero;

    private bool tappyOn;

    public void Open(Hero hero)
    {
        // Stored before UpdateVis, which reads every displayed value from this hero.
        this.hero = hero;

        Show();

        UpdateVis();
    }

    private void OnEnable()
    {
        GameController.Instance.SetStateOfCharacterPreview(true);
    }

    private void OnDisable()
    {
        GameController.Instance.SetStateOfCharacterPreview(false);
    }

    void UpdateVis()
    {
        GameController.Instance.uiUnitPreview.Init(hero.unitCode, WeaponCode.None, UnitSkin.Normal);
        GameController.Instance.uiUnitPreview.Play();

        lblUnitRole.text = UnitRoleTypeParser.ToString(hero.unitAsset.roleType);

        heroNameTxt.text = hero.Name;
        heroRarityTxt.text = RarityParser.ToString(hero.Rarity);
        // The rarity's enum value indexes the global asset arrays, so each array needs an entry
        // for every rarity; the same colour tints both the rarity label and the background glow.
        heroRarityTxt.color = DataAsset.Instance.def.globalAssets.rarityColors[(int)hero.Rarity];
        rarityGem.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)hero.Rarity];
        rarityBanner.sprite = DataAsset.Instance.def.globalAssets.rarityBannerSprites[(int)hero.Rarity];
        bgGlow.color = DataAsset.Instance.def.globalAssets.rarityColors[(int)hero.Rarity];
        descTxt.text = hero.Description;
        flavourTxt.text = hero.unitAsset.FlavorText;
    }

    public override void BackClicked()
    {
        Hide();
    }

    public void PlayAudio(AudioEffectType track)
    {
        SoundManager.PlaySFX(track);
    }

    public void ShowTappyFinger()
    {
        // Nothing in this class resets the flag, so IsTappyOn keeps returning true once this has
        // been called.
        tappyOn = true;
    }

    public bool IsTappyOn()
    {
        return tappyOn;
    }
}

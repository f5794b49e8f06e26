/*
 * Crafting hub menu. Awake fills every static label with localized text once and wires the back
 * button to hide the menu. Open shows it and plays the artisan-opening sound. ArtisanPanelNew
 * turns off this menu's interaction while training and turns it back on when training stops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CraftingMenu : Menu
{
    public Button backBtn;
    public CraftButton craftWeaponsBtn;

    public 
        TMPro.TextMeshProUGUI lblTitle;
    public TMPro.TextMeshProUGUI lblCraftingComponents;
    public TMPro.TextMeshProUGUI lblArtisans;
    public TMPro.TextMeshProUGUI lblCraftWeapons;
    public TMPro.TextMeshProUGUI lblCraftArmor;
    public TMPro.TextMeshProUGUI lblCraftMachines;
    public TMPro.TextMeshProUGUI lblLearningRecipe1;
    public TMPro.TextMeshProUGUI lblLearningRecipe2;
    public TMPro.TextMeshProUGUI lblLearningRecipe3;
    public TMPro.TextMeshProUGUI lblBlacksmith;
    public TMPro.TextMeshProUGUI lblAlchemist;
    public TMPro.TextMeshProUGUI lblEngineer;
    public List<TMPro.TextMeshProUGUI> lblLeveUpList;

    private void Awake()
    {
        Localization loc = Localization.Instance;

        lblTitle.text = loc.GetText("CraftDlg.Title");
        lblCraftingComponents.text = loc.GetText("CraftDlg.CraftingComponents");
        lblArtisans.text = loc.GetText("CraftDlg.Artisans");
        lblCraftWeapons.text = loc.GetText("CraftDlg.CraftWeaponsBtn");
        lblCraftArmor.text = loc.GetText("CraftDlg.CraftArmorBtn");
        lblCraftMachines.text = loc.GetText("CraftDlg.CraftMachinesBtn");
        // The three learning-recipe labels share one localization key.
        lblLearningRecipe1.text = loc.GetText("CraftDlg.LearningRecipe");
        lblLearningRecipe2.text = loc.GetText("CraftDlg.LearningRecipe");
        lblLearningRecipe3.text = loc.GetText("CraftDlg.LearningRecipe");
        // Artisan names come from ArtisanTypeR, the same source ArtisanPanelNew uses for its
        // title.
        lblBlacksmith.text = ArtisanTypeR.GetString(ArtisanType.blacksmith);
        lblAlchemist.text = ArtisanTypeR.GetString(ArtisanType.alchemist);
        lblEngineer.text = ArtisanTypeR.GetString(ArtisanType.engineer);

        // Every label in the list gets the same level-up text.
        foreach (TMPro.TextMeshProUGUI lbl in lblLeveUpList)
        {
            lbl.text = loc.GetText("CraftDlg.LevelUpBtn");
        }


        backBtn.onClick.AddListener(BackClicked);
    }

    public override void BackClicked()
    {
        // Going back only hides the menu; nothing else is reset.
        Hide();
    }


    public void Open()
    {
        Show();

        SoundManager.PlaySFX(AudioEffectType.UI_OPENARTISANS);
    }
}

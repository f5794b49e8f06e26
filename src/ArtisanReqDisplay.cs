/*
 * Shows a recipe's three artisan figures, with blacksmith, alchemist and engineer at indexes 0, 1
 * and 2 of every array. An unlearnt recipe shows the required levels. A learnt one shows each
 * artisan's share as a percentage. SetRecipe first resets every slot to the met look. The
 * requirement path then switches each slot whose profile artisan level is below the required level
 * to the not-met sprites and color.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;

public class ArtisanReqDisplay : MonoBehaviour
{
    public TMPro.TextMeshProUGUI titleTxt;

    /// <summary>
    /// These arrays run in parallel, indexed in the fixed artisan order.
    /// </summary>
    public Image[] artisanImages;
    public Sprite[] artisanSprites;
    public Sprite[] artisanNotMeetSprites;
    public Image[] artisanBGImages;
    public Sprite artisanMeetBGSpr;
    public Sprite artisanNotMeetBGSpr;
    public TMPro.TextMeshProUGUI[] artisanLevelTxts;
    public Color reqMeetColor;
    public Color reqNotMeetColor;

    private Recipe recipe;

    public void SetRecipe(Recipe recipe)
    {
        this.recipe = recipe;
        // The reset is needed because a previously shown recipe may have left some slots in the
        // not-met look.
        SetDefaultVis();

        if (recipe.learnt)
        {
            ShowContributionVis();
        }
        else
        {
            ShowRequirementVis();
        }
    }

    private void SetDefaultVis()
    {
        foreach (TMPro.TextMeshProUGUI tmp in artisanLevelTxts)
        {
            tmp.color = reqMeetColor;
        }

        int i = 0;
        foreach (Image img in artisanImages)
        {
            // artisanSprites is read at the same index as artisanImages, so it needs at least as
            // many entries.
            img.sprite = artisanSprites[i];
            i++;
        }

        foreach (Image img in artisanBGImages)
        {
            img.sprite = artisanMeetBGSpr;
        }
    }

    private void ShowRequirementVis()
    {
        titleTxt.text = Localization.Instance.GetText("RecipeDlg.ArtisanRequirements");

        artisanLevelTxts[0].text = Localization.Instance.GetFormatedText("RecipeDlg.ArtisanLevel", "Level", recipe.BsLevel.ToString());
        artisanLevelTxts[1].text = Localization.Instance.GetFormatedText("RecipeDlg.ArtisanLevel", "Level", recipe.AlcLevel.ToString());
        artisanLevelTxts[2].text = Localization.Instance.GetFormatedText("RecipeDlg.ArtisanLevel", "Level", recipe.EngLevel.ToString());

        // A level equal to the requirement counts as met; only a strictly lower level switches the
        // slot.
        if (PlayerProfile.Instance.crafting.blacksmith.level < recipe.BsLevel)
        {
            artisanImages[0].sprite = artisanNotMeetSprites[0];
            artisanBGImages[0].sprite = artisanNotMeetBGSpr;
            artisanLevelTxts[0].color = reqNotMeetColor;
        }

        if (PlayerProfile.Instance.crafting.alchemist.level < recipe.AlcLevel)
        {
            artisanImages[1].sprite = artisanNotMeetSprites[1];
            artisanBGImages[1].sprite = artisanNotMeetBGSpr;
            artisanLevelTxts[1].color = reqNotMeetColor;
        }

        if (PlayerProfile.Instance.crafting.engineer.level < recipe.EngLevel)
        {
            artisanImages[2].sprite = artisanNotMeetSprites[2];
            artisanBGImages[2].sprite = artisanNotMeetBGSpr;
            artisanLevelTxts[2].color = reqNotMeetColor;
        }
    }

    private void ShowContributionVis()
    {
        titleTxt.text = Localization.Instance.GetText("RecipeDlg.ArtisanContribution");

        // Shares are fractions of the summed levels, shown rounded to whole percents. For example,
        // levels 2, 1 and 1 give 50%, 25% and 25%.
        int total = recipe.BsLevel + recipe.AlcLevel + recipe.EngLevel;

        artisanLevelTxts[0].text = ((float)recipe.BsLevel / total).ToString("0%");
        artisanLevelTxts[1].text = ((float)recipe.AlcLevel / total).ToString("0%");
        artisanLevelTxts[2].text = ((float)recipe.EngLevel / total).ToString("0%");
    }
}

/*
 * Shows the player's recipes for one crafting type, grouped into category panels and paged a fixed
 * number of categories at a time. Enabling the menu starts one of the Init coroutines, chosen by
 * currentType. It sets the category count, then lets InitCats create each category panel and add
 * recipe panes to it one frame apart. Open and the arrow buttons pick the page, and
 * ShowCurrentPage switches the panels and the banners above them. Each page slot i shows
 * categoryPanels[page * perPage + i], so the panel list must stay in the same order as the
 * profile's category lists. ShowForHero marks the banner of the hero's category with a bubble and
 * jumps to its page.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

using CraftingEnum;
using Secure;

public class CraftListMenuNew : Menu
{
    public CategoryPanel categoryContentPrefab;
    /// <summary>
    /// Categories per page. This value sets the page count, each category's banner slot and the
    /// placing slot its panel uses.
    /// </summary>
    public int numberOfCategoriesPerPage = 4;
    public float contentPadding = 25;


    public RecipePaneNew recipePanePrefab;
    public Button backBtn;
    public Button rightBtn;
    public Button leftBtn;
    public GameObject rightArrowObj;
    public TMPro.TextMeshProUGUI titleTxt;
    public TMPro.TextMeshProUGUI lblPrev;
    public TMPro.TextMeshProUGUI lblNext;


    public List<CategoryBanner> categoryBanners;
    /// <summary>
    /// Screen positions for new panels, indexed by slot on the page, so the list needs at least
    /// numberOfCategoriesPerPage entries.
    /// </summary>
    public List<GameObject> categoryContentPlacing;

    public Mask mask;
    public GameObject content;
  
    /// <summary>
    /// Panels are kept while the crafting type stays the same and reused on later refreshes. They
    /// are looked up by category number.
    /// </summary>
    private List<CategoryPanel> categoryPanels = new List<CategoryPanel>();
    private CraftingType currentType = CraftingType.None;
    private Hero showForHero;
    private int showForCategory;

    /// <summary>
    /// Set by the Init coroutines. Open uses it to work out numPages.
    /// </summary>
    private int currNumCategories = 0;

    private int currentPage = 0;
    private int numPages;

    private string titleStr;
    //-------
    private void Awake()
    {
        backBtn.onClick.AddListener(BackClicked);
        rightBtn.onClick.AddListener(RightClicked);
        leftBtn.onClick.AddListener(LeftClicked);
    }
    //-------
    void OnEnable()
    {
        // The handler is removed again in OnDisable, so only an enabled menu reacts to newly
        // learned recipes.
        PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent += RecipeLearningComplete;
        RefreshList();
    }
    //-------
    void OnDisable()
    {
        PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent -= RecipeLearningComplete;
    }
    //-------
    public override void BackClicked()
    {
        // Leaving the list clears the improved flag on every recipe shown, so those recipes are no
        // longer treated as improved.
        SeenAllImprovedRecipes();
        Hide();
    }
    //-------
    public void Open(CraftingType type)
    {
        showForHero = null;
        if (currentType != type)
        {
            foreach (CategoryPanel panel in categoryPanels)
                Destroy(panel.gameObject);
            categoryPanels.Clear();
        }
        // Set before Show because RefreshList and the icon and name lookups all read currentType.
        currentType = type;	
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);	

        Show();  
       
        lblPrev.text = Localization.Instance.GetText("CraftListDlg.Prev");
        lblNext.text = Localization.Instance.GetText("CraftListDlg.Next");
        titleTxt.text = titleStr;

        // The Init coroutines set currNumCategories before their first yield, so the count is
        // ready here. For example, 7 categories at 4 per page give CeilToInt(1.75) = 2 pages.
        numPages = Mathf.CeilToInt((float)currNumCategories / numberOfCategoriesPerPage);
        // Clamps a page kept from an earlier visit. With zero categories numPages is 0, so the
        // first clamp gives -1 and the second gives 0.
        if (currentPage >= numPages)
            currentPage = numPages - 1;
        if (currentPage < 0)
            currentPage = 0;

        ShowCurrentPage();
    }

    //-------
    private void RefreshList()
    {
        // CraftingType.None matches no case, so nothing is built and titleStr keeps its earlier
        // value.
        switch (currentType)
        {
            case CraftingType.Weapon:
                titleStr = Localization.Instance.GetText("CraftListDlg.Title.CraftWeapons");
                StartCoroutine(InitWeapons());
                break;
            case CraftingType.Armor:
                titleStr = Localization.Instance.GetText("CraftListDlg.Title.CraftArmor");
                StartCoroutine(InitArmor());
                break;
            case CraftingType.Defence:
                titleStr = Localization.Instance.GetText("CraftListDlg.Title.CraftMachines");
                StartCoroutine(InitDefences());
                break;

        }

    }
    //-------
    IEnumerator InitWeapons()
    {
        int index = 0;
        // The count is stored before the loop, so it is already set when StartCoroutine returns at
        // the first yield.
        this.currNumCategories = PlayerProfile.Instance.crafting.weaponCategoryRecipes.Count;
        foreach (WeaponCategoryRecipes catRec in PlayerProfile.Instance.crafting.weaponCategoryRecipes)
        {
            // update the appropriate category panel
            yield return StartCoroutine(InitCats((int)catRec.category, index, catRec.recipes.Cast<Recipe>().ToList()));
            index++;
        }
    }
    IEnumerator InitArmor()
    {
        int index = 0;
        this.currNumCategories = PlayerProfile.Instance.crafting.armorCategoryRecipes.Count;

        foreach (ArmorCategoryRecipes catRec in PlayerProfile.Instance.crafting.armorCategoryRecipes)
        {
            // update the appropriate category panel
            yield return StartCoroutine(InitCats((int)catRec.category, index, catRec.recipes.Cast<Recipe>().ToList()));
            index++;
        }
    }
    IEnumerator InitDefences()
    {
        int index = 0;
        this.currNumCategories = PlayerProfile.Instance.crafting.defenceCategoryRecipes.Count;

        foreach (DefenceCategoryRecipes catRec in PlayerProfile.Instance.crafting.defenceCategoryRecipes)
        {
            // update the appropriate category panel
            yield return StartCoroutine(InitCats((int)catRec.category, index, catRec.recipes.Cast<Recipe>().ToList()));
            index++;
        }
    }
    //-------
    IEnumerator InitCats(int category, int index, List<Recipe> recipes)
    {

        // find/create the content panel
        CategoryPanel panel = categoryPanels.Find((CategoryPanel catPanel) => catPanel.category == category);
        // A panel is created only the first time its category is seen. Later refreshes reuse it
        // and only append missing recipes.
        if (panel == null)
        {
            panel = GameObject.Instantiate(categoryContentPrefab);
            panel.transform.SetParent(content.transform, false);
            // The panel is placed at its slot on the page. For example, index 5 at 4 per page uses
            // placing slot 1.
            panel.transform.position = categoryContentPlacing[index % numberOfCategoriesPerPage].transform.position;
            categoryPanels.Add(panel);

            panel.category = category;
            panel.icon = GetCurrentContentIcon(category);
            panel.categoryName = GetCurrentContentName(category);
        }

        // update the banner
        if (index / numberOfCategoriesPerPage == currentPage)
        {
            // The panel shows only if its category falls on the current page. For example, index 5
            // is on page 5 / 4 = 1, in banner slot 1.
            panel.gameObject.SetActive(true);
            int buttonIndex = index % numberOfCategoriesPerPage;

            categoryBanners[buttonIndex].gameObject.SetActive(true);
            categoryBanners[buttonIndex].categoryIcon.sprite = panel.icon;
            categoryBanners[buttonIndex].titleTxt.text = panel.categoryName;
            if (showForHero != null && showForCategory == panel.category)
            {
                categoryBanners[buttonIndex].bubble.gameObject.SetActive(true);
                categoryBanners[buttonIndex].bubble.heroImg.sprite = showForHero.SmallIcon;
            }
            else
                categoryBanners[buttonIndex].bubble.gameObject.SetActive(false);
        }
        else
        {
            panel.gameObject.SetActive(false);
        }

        // update(append to) the recipes list
        if (panel.transform.childCount == recipes.Count) yield break;


        // If the panel already has as many children as there are recipes, the coroutine has
        // stopped before this loop. Otherwise every recipe is checked and only the missing ones
        // get a pane.
        for (int i = 0; i < recipes.Count; i++)
        {
            // Waits one frame per recipe, so a long list is spread over several frames.
            yield return null; // yield for latency 

            // A recipe's pane is found by its GameObject name, which is set to the recipe name
            // below. That is how duplicates are avoided on later refreshes.
            Recipe recipe = recipes[i];

            // reset/create the recipe pane
            if (panel.transform.Find(recipe.Name)==null)
            {
                RecipePaneNew pane = GameObject.Instantiate<RecipePaneNew>(recipePanePrefab);
                pane.transform.SetParent(panel.transform, false);

                // The second argument is true only for the last recipe in the category.
                pane.SetRecipe(recipe, i + 1 == recipes.Count);
                pane.UpdateVis();
                pane.name = recipe.Name;
            }
        }

        // The content height is recalculated once the new panes have been added.
        StartCoroutine(UpdateContentSize());
    }
    //-------
    private Sprite GetCurrentContentIcon(int type)
    {
        // Both this lookup and GetCurrentContentName cast the category number into the sprite
        // table or enum for the current type. They return null when the type is None.
        switch (currentType)
        {
            case CraftingType.Weapon:
                return DataAsset.Instance.def.globalAssets.weaponTypeSprites[type];
            case CraftingType.Armor:
                return DataAsset.Instance.def.globalAssets.armorTypeSprites[type];
            case CraftingType.Defence:
                return DataAsset.Instance.def.globalAssets.roleTypeSprites[type];
        }
        return null;
    }
    //-------
    private string GetCurrentContentName(int type)
    {
        switch (currentType)
        {
            case CraftingType.Weapon:
                return WeaponClassTypeParser.ToString((WeaponClassType)type);
            case CraftingType.Armor:
                return ArmorClassTypeParser.ToString((ArmorClassType)type);
            case CraftingType.Defence:
                return UnitRoleTypeParser.ToString((UnitRoleType)type);
        }
        return null;
    }
    //-------
    void ShowCurrentPage()
    {
        // A single page keeps the plain title. Two or more add a counter, such as "Title (2/3)".
        if (numPages > 1)
        {            
            titleTxt.text = titleStr + " (" + (currentPage + 1) + "/" + numPages + ")";
        }
        // The arrows show only when there is a page in that direction. RightClicked and
        // LeftClicked still wrap around at the ends.
        leftBtn.gameObject.SetActive(currentPage > 0);
        rightBtn.gameObject.SetActive(currentPage < numPages - 1);

        // hide all the panels then show the current
        foreach (CategoryPanel panel in categoryPanels)
        {
            panel.gameObject.SetActive(false);
        }
        // show appropriate banners
        for (int i = 0; i < numberOfCategoriesPerPage; i++)
        {
            // For example, page 1 at 4 per page shows panels 4 to 7. Slots past the last panel
            // have their banners hidden.
            int panelIndex = (currentPage * numberOfCategoriesPerPage) + i;
            if (panelIndex < this.categoryPanels.Count)
            {
                CategoryPanel panel = categoryPanels[panelIndex];
                panel.gameObject.SetActive(true);

                categoryBanners[i].gameObject.SetActive(true);
                categoryBanners[i].categoryIcon.sprite = panel.icon;
                categoryBanners[i].titleTxt.text = panel.categoryName;

                if (showForHero != null && showForCategory == panel.category)
                {
                    categoryBanners[i].bubble.gameObject.SetActive(true);
                    categoryBanners[i].bubble.heroImg.sprite = showForHero.SmallIcon;
                }
                else
                    categoryBanners[i].bubble.gameObject.SetActive(false);
            }
            else
            {
                categoryBanners[i].gameObject.SetActive(false);
            }
        }
        // The mask is switched off and on so its clipping applies again to the panels just
        // activated.
        mask.enabled = false;
        mask.enabled = true;
        StartCoroutine(UpdateContentSize());
    }
    //-------
    IEnumerator UpdateContentSize()
    {
        // Waits a frame so newly activated children have their sizes in place before they are
        // measured.
        yield return null;

        // Only active children count, and the tallest sizeDelta.y wins.
        float biggestSize = 0;
        foreach (Transform child in content.transform)
        {
            if (child.gameObject.activeSelf)
            {
                float thisWidth = child.gameObject.GetComponent<RectTransform>().sizeDelta.y;
                if (thisWidth > biggestSize)
                    biggestSize = thisWidth;
            }
        }
        // Only the height changes. For example, active heights of 300 and 420 with 25 padding give
        // 445.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, biggestSize + contentPadding);
    }
    //-------
    private void UpdatePaneVis()
    {
        foreach (CategoryPanel panel in categoryPanels)
        {
            foreach (Transform child in panel.transform)
            {
                // reset the recipe pane
                RecipePaneNew pane = child.GetComponent<RecipePaneNew>();
                // Every child of a category panel is expected to carry a RecipePaneNew.
                pane.UpdateVis();
            }
        }
    }
    //-------
    private void SeenAllImprovedRecipes()
    {
        foreach (CategoryPanel panel in categoryPanels)
        {
            foreach (Transform child in panel.transform)
            {
                // reset the recipe pane
                RecipePaneNew pane = child.GetComponent<RecipePaneNew>();
                // Clears the flag on the recipe object itself, not only on the pane.
                pane.GetRecipe().isImproved = false;
            }
        }
    }
    //--------
    private void RightClicked()
    {
        currentPage++;
        // Wraps from the last page to the first. For example, with 3 pages, page 2 goes to page 0.
        if (currentPage >= numPages)
            currentPage = 0;
        SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);

        ShowCurrentPage();

        // dont show the arrows again. Hide it if its already there
        rightArrowObj.SetActive(false);

    }
    //--------
    private void LeftClicked()
    {
        currentPage--;
        // Wraps from the first page to the last.
        if (currentPage < 0)
            currentPage = numPages - 1;
        SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
        ShowCurrentPage();

    }


    //-------
    public override void ReturnShow(Menu menuReturnedFrom)
    {
        // Coming back from another menu only refreshes the panes that already exist and does not
        // rebuild the list.
        UpdatePaneVis();
    }

    //--------
    void RecipeLearningComplete(Recipe recipe, CraftingType craftingType)
    {
        // Learning events for other crafting types are ignored.
        if (this.currentType == craftingType)
        {
            this.UpdatePaneVis();
        }
    }
    //-------				
    public Button GetSpecificWeaponRecipePane(WeaponCode weaponCode)
    {

        foreach (CategoryPanel panel in categoryPanels)
        {
            foreach (Transform child in panel.transform)
            {
                RecipePaneNew pane = child.GetComponent<RecipePaneNew>();
                WeaponRecipe wr = pane.GetRecipe() as WeaponRecipe;
                // Only weapon recipes can match. The first matching pane's Button is returned, and
                // null if no pane matches.
                if (wr != null && wr.weaponCode == weaponCode)
                    return child.GetComponent<Button>();
            }
        }

        return null;
    }
    //-------
    public int GetPageNumber(int categoryType)
    {
        // first find the index of the category
        int index = 0;
        // Weapon and armor categories are searched. Defence always gives page 0.
        switch (currentType)
        {
            case CraftingType.Weapon:
                // When Find gets no match it returns null, and IndexOf(null) then gives -1. A
                // found index of 6 at 4 per page gives page 1.
                index = PlayerProfile.Instance.crafting.weaponCategoryRecipes.IndexOf(PlayerProfile.Instance.crafting.weaponCategoryRecipes.Find((WeaponCategoryRecipes recipe) => ((int)recipe.category) == categoryType));
                break;
            case CraftingType.Armor:
                index = PlayerProfile.Instance.crafting.armorCategoryRecipes.IndexOf(PlayerProfile.Instance.crafting.armorCategoryRecipes.Find((ArmorCategoryRecipes recipe) => ((int)recipe.category) == categoryType));
                break;
            case CraftingType.Defence:
                return 0;
        }
        if (index == -1) return -1;

        return index / numberOfCategoriesPerPage;
    }
    //-------
    private void SetPage(int categoryType)
    {
        currentPage = GetPageNumber(categoryType);
        // A category that is not found gives -1, which is clamped to the first page.
        if (currentPage < 0) currentPage = 0;
        ShowCurrentPage();
    }
    //- - - -
    public void ShowForHero(Hero hero)
    {
        showForHero = hero;
        // For Defence, no category is marked.
        if (currentType == CraftingType.Weapon)
            showForCategory = (int)(showForHero.unitAsset.weaponClassType);
        else if (currentType == CraftingType.Armor)
            showForCategory = (int)(showForHero.unitAsset.armorClassType);
        else
            showForCategory = -1;

        // The hero must be set before this call, because ShowCurrentPage uses it to decide which
        // banner gets the bubble.
        SetPage(showForCategory);
    }
}

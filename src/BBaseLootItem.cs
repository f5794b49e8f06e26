/*
 * Renders one loot reward into a UI tile and shows its title and message while the tile is
 * pressed. Display stores the reward and, together with Awake, makes sure DisplayItem runs only
 * once both have happened. DisplayItemNew restores the quantity label to its first-seen layout,
 * fills the text and the icon images from the reward and the shared loot theme, and records
 * whether a bonus can animate. AnimateBonusQty plays that bonus later. Pointer down shows a popup,
 * either the local msgPopup or an external displayer, and pointer up or exit hides it through the
 * same choice.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class BBaseLootItem : MonoBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    private static int displayCallCountHack = 0;

    public TextMeshProUGUI itemQtyTxt;
    public TextMeshProUGUI bonusQtyTxt;

    public Image[] imgs;

    private Animator _baseAnimator;

    public Animator bonusTxtAnimator;

    public MessagePopupDisplayer externalMsgPopup;
    public GameObject msgPopup;
    public Text titleTxt;
    public Text msgTxt;

    private bool showBonusTxtAnimation = false;

    private bool qtyLayoutSaved = false;
    private TextAlignmentOptions qtyAlignment;
    private float qtyFontSize;
    private float qtyCharacterSpacing;
    private float qtyLineSpacing;
    private Vector2 qtyAnchoredPosition;
    private Vector2 qtySizeDelta;

    private float messagePopupDistance = 110f;

    public GameObject scaleMeObj;

    bool awakeCalled = false;
    bool displayCalled = false;

    private ILoot reward;
    private Sprite sprite;

    /// <summary>
    /// Looks up the Animator on this object on first use and caches it; subclasses may override
    /// this to supply none.
    /// </summary>
    public virtual Animator GetBaseAnimator()
    {
        if (_baseAnimator == null)
        {
            _baseAnimator = GetComponent<Animator>();
        }

        return _baseAnimator;
    }

    /// <summary>
    /// Fires the trigger at once if the animator is initialized, otherwise parks it for OnEnable;
    /// only the most recent parked trigger is kept.
    /// </summary>
    public virtual void SetTrigger(string trigger)
    {
        Animator animator = GetBaseAnimator();

        if (animator.isInitialized)
        {
            animator.SetTrigger(trigger);
        }
        else
        {
            triggerOnEnable = trigger;
        }
    }

    /// <summary>
    /// Trigger parked while the animator was not initialized; null means nothing is pending.
    /// </summary>
    private string triggerOnEnable = null;

    /// <summary>
    /// Replays a parked trigger, then clears it so that enabling the object again does not fire it
    /// a second time.
    /// </summary>
    public void OnEnable()
    {
        if (triggerOnEnable != null)
        {
            GetBaseAnimator().SetTrigger(triggerOnEnable);

            triggerOnEnable = null;
        }
    }

    /// <summary>
    /// Awake and Display each set their own flag and call DisplayItem only if the other has already
    /// run. A reward passed before Awake is therefore drawn at Awake, and one passed afterwards is
    /// drawn at once.
    /// </summary>
    public void Awake()
    {
        awakeCalled = true;

        if (displayCalled)
        {
            DisplayItem();
        }
    }

    /// <summary>
    /// Each call replaces the stored reward and sprite; once Awake has run, every call redraws the
    /// tile.
    /// </summary>
    public void Display(ILoot reward, Sprite sprite)
    {
        this.reward = reward;
        this.sprite = sprite;
        displayCalled = true;

        if (awakeCalled)
        {
            DisplayItem();
        }
    }

    public void DisplayItem()
    {
        DisplayItemNew();

        displayCallCountHack++;
    }

    private void DisplayItemNew()
    {
        if (bonusQtyTxt != null)
        {
            bonusQtyTxt.gameObject.SetActive(false);
        }

        LootType lootType = reward.GetLootType();

        // The first call captures the label's authored layout, and every call restores it, so a
        // description layout applied for a previous reward does not carry over.
        if (!qtyLayoutSaved)
        {
            qtyAlignment = itemQtyTxt.alignment;
            qtyFontSize = itemQtyTxt.fontSize;
            qtyCharacterSpacing = itemQtyTxt.characterSpacing;
            qtyLineSpacing = itemQtyTxt.lineSpacing;
            qtyAnchoredPosition = itemQtyTxt.rectTransform.anchoredPosition;
            qtySizeDelta = itemQtyTxt.rectTransform.sizeDelta;
            qtyLayoutSaved = true;
        }

        itemQtyTxt.alignment = qtyAlignment;
        itemQtyTxt.fontSize = qtyFontSize;
        itemQtyTxt.characterSpacing = qtyCharacterSpacing;
        itemQtyTxt.lineSpacing = qtyLineSpacing;
        itemQtyTxt.rectTransform.anchoredPosition = qtyAnchoredPosition;
        itemQtyTxt.rectTransform.sizeDelta = qtySizeDelta;

        itemQtyTxt.text = LootUtil.FormatQty(reward);
        // The label is hidden when FormatQty yields null or empty text.
        itemQtyTxt.gameObject.SetActive(!string.IsNullOrEmpty(itemQtyTxt.text));
        showBonusTxtAnimation = false;
        // The bonus flag is raised only when bonusQtyTxt exists, so AnimateBonusQty never touches
        // a missing label. For example, a bonus of 25 gives "+25".
        if (reward.GetBonusQuantity() > 0)
        {
            if (bonusQtyTxt != null)
            {
                bonusQtyTxt.text = "+" + reward.GetBonusQuantity().ToString();

                showBonusTxtAnimation = true;
            }
        }

        LootItemSpriteLayout[] layouts = reward.GetLayouts();
        Sprite[] iconSprites = reward.GetSprites();

        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;

        // Each layout pairs with the sprite and the image at the same index, so the reward needs
        // at least as many sprites as layouts, and imgs needs at least as many entries.
        for (int i = 0; i < layouts.Length; i++)
        {
            LootRewardItemThemeSpriteLayout layout = theme.GetRewardItemLayout(layouts[i]);

            imgs[i].sprite = iconSprites[i];
            imgs[i].gameObject.SetActive(true);

            layout.Apply(imgs[i]);
        }

        // Images past the layout count are hidden; for example, two layouts with four images hide
        // images 2 and 3.
        for (int i = layouts.Length; i < imgs.Length; i++)
        {
            imgs[i].gameObject.SetActive(false);
        }

        if (titleTxt != null)
        {
            titleTxt.text = reward.GetItemTitle();
            titleTxt.gameObject.SetActive(!string.IsNullOrEmpty(titleTxt.text));
        }

        if (msgTxt != null)
        {
            msgTxt.text = reward.GetItemMessage();
            msgTxt.gameObject.SetActive(!string.IsNullOrEmpty(msgTxt.text));
        }

        // A non-empty description replaces the quantity text in the same label, switches it to a
        // fixed centred layout, and forces the label visible.
        if (!string.IsNullOrEmpty(reward.GetItemDescription()))
        {
            itemQtyTxt.text = reward.GetItemDescription();

            itemQtyTxt.alignment = TextAlignmentOptions.Center;
            itemQtyTxt.fontSize = 30;
            itemQtyTxt.characterSpacing = -2;
            itemQtyTxt.lineSpacing = -20;
            itemQtyTxt.rectTransform.anchoredPosition = new Vector2(-10.7f, -25.1f);
            itemQtyTxt.rectTransform.sizeDelta = new Vector2(130, 63.8f);

            itemQtyTxt.gameObject.SetActive(true);
        }
    }

    #region POINTER EVENTS

    public virtual void OnPointerExit(PointerEventData data)
    {
        HideMsg();
    }

    public virtual void OnPointerDown(PointerEventData data)
    {
        ShowMsg();
    }

    public virtual void OnPointerUp(PointerEventData data)
    {
        HideMsg();
    }

    protected virtual void ShowMsg()
    {
        Scene scene = SceneManager.GetActiveScene();

        // The local popup is used when no external displayer is set or when the active scene is
        // named NewBattle; in every other case the external displayer gets the texts.
        if (externalMsgPopup == null || scene.name == "NewBattle")
        {
            float x = GetComponent<RectTransform>().localPosition.x;
            float halfW = msgPopup.GetComponent<RectTransform>().rect.width / 2;
            // Screen.width / 2 is integer division. The popup is nudged 75 units inward near an
            // edge: with Screen.width 1080 (halfS 540), halfW 200 and x -400, -600 <= -540 gives
            // an offset of 75.
            float halfS = Screen.width / 2;

            float xOffet = 0f;

            if (x - halfW <= -halfS)
            {
                xOffet = 75f;
            }
            else if (x + halfW >= halfS)
            {
                xOffet = -75f;
            }

            msgPopup.transform.localPosition = new Vector3(xOffet, messagePopupDistance, 0);
            msgPopup.SetActive(true);
        }
        else if (externalMsgPopup != null && scene.name != "NewBattle")
        {
            // Falls back to the reward's own title or message when the matching label is not
            // assigned.
            if(titleTxt == null)
            {
                externalMsgPopup.titleStr=reward.GetItemTitle();
            }
            else
            {
                externalMsgPopup.titleStr = titleTxt.text;
            }

            if (msgTxt == null)
            {
                externalMsgPopup.messageStr = reward.GetItemMessage();
            }
            else
            {
                externalMsgPopup.messageStr = msgTxt.text;
            }

            externalMsgPopup.ShowMsg();
        }

        // The title label is hidden when its text is empty and shown otherwise.
        if (titleTxt != null)
        {
            if (titleTxt.text == string.Empty)
            {
                titleTxt.gameObject.SetActive(false);
            }
            else
            {
                titleTxt.gameObject.SetActive(true);
            }
        }
    }

    private void HideMsg()
    {
        Scene scene = SceneManager.GetActiveScene();

        // Uses the same scene and popup test as ShowMsg, so the popup that gets hidden matches the
        // one that was shown.
        if (externalMsgPopup == null || scene.name == "NewBattle")
        {
            msgPopup.SetActive(false);
        }
        else if (externalMsgPopup != null && scene.name != "NewBattle")
        {
            externalMsgPopup.HideMsg();
        }
    }

    #endregion

    /// <summary>
    /// Acts only if the last rendering found a bonus; bonusTxtAnimator must be assigned in that
    /// case.
    /// </summary>
    public void AnimateBonusQty()
    {
        if (showBonusTxtAnimation)
        {
            bonusQtyTxt.gameObject.SetActive(true);

            bonusTxtAnimator.SetTrigger("TextUp");
        }
    }
}

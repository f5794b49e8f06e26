/*
 * Shows the upcoming combat actions as a vertical list of item views, rebuilt on a timer rather
 * than every frame. Update counts down and calls DisplayStack, which gathers and sorts entries by
 * activation time, trims them to maxHistory and hands them to ProcessStack. ProcessStack compares
 * them with the item views in stack, so an unchanged list costs only one comparison pass. The
 * show/hide choice lives in the player profile, and the container's active state follows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the historical and future skills stack on the bottom left
/// of the screen
/// </summary>
public class BSkillStackView : MonoBehaviour
{
    /// <summary>
    /// The skills stack currently observed
    /// </summary>
    public List<BSkillStackItemView> stack = new List<BSkillStackItemView>();

    /// <summary>
    /// Found once in Awake; DisplayStack reads its state and both teams on every refresh.
    /// </summary>
    BGameControllerView gameControllerView;
    public BSkillStackItemView heroItemPrefab;
    public BSkillStackItemView monsterItemPrefab;

    /// <summary>
    /// How far ahead in time skills are predicted
    /// </summary>
    public float maxPredictTime = 10f;
    /// <summary>
    /// The maximum number of skill stacks showed at any given time
    /// </summary>
    public int maxHistory;
    /// <summary>
    /// How many times per second is the stack refreshed
    /// </summary>
    public float refreshRate = 1;

    /// <summary>
    /// Vertical spacing between items
    /// </summary>
    public float verticalSpacing = 150f;
    /// <summary>
    /// The distance at which the item is removed when offscreen
    /// </summary>
    public float removeDistance = 200;
    /// <summary>
    /// The container holding the skills items
    /// </summary>
    public Transform container;

    /// <summary>
    /// Starts at zero, so the first Update drives it below zero and the stack is displayed on the
    /// first frame.
    /// </summary>
    float refreshCountdown = 0;

    /// <summary>
    /// Reads and writes the profile option directly, and the setter saves immediately, so each
    /// toggle is persisted.
    /// </summary>
    private bool ShowStack {
        get {
            return Secure.PlayerProfile.Instance.options.showCombatActions;
        }
        set {
            Secure.PlayerProfile.Instance.options.showCombatActions = value;
            Secure.PlayerProfile.Instance.Save(false);
        }
    }
    public Button btnShowHide;
    public TextMeshProUGUI lblButton;

    /// <summary>
    /// Triggered when player clicks the show/hide button
    /// </summary>
    public void btnShowHide_clicked()
    {
        ShowStack = !ShowStack;
        RefreshShowHideButton();
    }

    void RefreshShowHideButton()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);
        lblButton.text = ShowStack ? "On" : "Off";
        // Hiding the container hides every item view, but Update keeps refreshing the data behind
        // it.
        container.gameObject.SetActive(ShowStack);
    }

    void Awake()
    {
        gameControllerView = FindObjectOfType<BGameControllerView>();
        // Applies the saved choice at load, so the label and container match the profile before
        // the first refresh.
        RefreshShowHideButton();
        startTimeOffset = 0;
    }

    void Update ()
    {
        refreshCountdown -= Time.deltaTime;

        if (refreshCountdown < 0 )
        {
            DisplayStack();
            // The reset is the period in seconds; for example, a refreshRate of 2 gives 0.5 s. A
            // refreshRate of 0 gives positive infinity, so no further refresh happens.
            refreshCountdown = 1 / refreshRate;
        }

    }
    /// <summary>
    /// Creates an item view for a skill
    /// </summary>
    public BSkillStackItemView CreateItem(BApplySkillModel skill, float activateTime, int index)
    {
        // Heroes get the hero prefab and every other unit type gets the monster prefab.
        var itemView = Instantiate((skill.owner.unitAsset.unitType == UnitType.Hero) ? heroItemPrefab : monsterItemPrefab);
        itemView.DisplaySkill(new BSkillStackViewData(skill, activateTime));
        itemView.transform.SetParent(container, false);
        var rt = itemView.transform as RectTransform;
        // Each row sits one spacing lower than the one before; index 2 with spacing 150 gives y =
        // -300. The same target is also passed to Move.
        rt.localPosition = new Vector2(0,index * -verticalSpacing);
        var pos = new Vector2(0, index * -verticalSpacing);
        itemView.Move(pos, 0.001f, 1f, false);
        itemView.gameObject.SetActive(true);
        return itemView;
    }

    float startTimeOffset;

    /// <summary>
    /// Displays the history and future of skill stack
    /// </summary>
    public void DisplayStack()
    {
        if (gameControllerView.state != BGameState.Playing)
        {
            // Outside the Playing state, ProcessStack is given an empty list to compare against.
            ProcessStack(new List<BSkillStackViewData>());
            return;
        }

        List<BUnitView> alive = new List<BUnitView>();
        alive.AddRange(gameControllerView.playerTeam.GetLivingUnits());
        alive.AddRange(gameControllerView.enemyTeam.GetLivingUnits());

        // Timebar is used to synch the skill widget timeline with the
        // skill timeline in the game boss
        startTimeOffset += Time.deltaTime;
        List<BSkillStackViewData> timebar = new List<BSkillStackViewData>();

        // Sorting by activation time
        List<BSkillStackViewData> sorted = timebar.OrderBy(o => o.activateTime).ToList();

        // Keeping only the maximum allowed history
        if (sorted.Count > maxHistory)
        {
            // Keeps the earliest entries; with maxHistory 5 and 8 entries, RemoveRange(5, 3)
            // leaves the first five. A maxHistory of 0 empties the list.
            sorted.RemoveRange(maxHistory, sorted.Count - maxHistory);
        }

        ProcessStack(sorted);
    }

    /// <summary>
    /// Compares the new skills sorted by activation time to the widgets currently active
    /// and adjusts accordingly in minimal way
    /// </summary>
    void ProcessStack(List<BSkillStackViewData> sortedSkills)
    {
        // The list counts as unchanged only if every position matches in order; a reordered list
        // of the same entries fails this check.
        if (sortedSkills.Count == stack.Count)
        {
            var equal = true;
            for (int i = 0; i < stack.Count; i++)
            {
                if (!stack[i].skillData.IsEqual(sortedSkills[i]))
                {
                    equal = false;
                    break;
                }
            }
            if (equal)
            {
                // No need to do anything
                return;
            }
        }

        for (int i = 0; i < stack.Count; i++)
        {
        }
        for (int i = 0; i < sortedSkills.Count; i++)
        {
        }

        // Check if a processed skills exists in the new list set
        List<bool> existing = new List<bool>();
        for (int i = 0; i < sortedSkills.Count; i++)
        {
            existing.Add(false);
        }

        //
        // Searching for missing skills
        //
        int skillSearchPos = 0;
        for (int i = 0; i < stack.Count; i++)
        {
            bool skillFound = false;
            for (int j = skillSearchPos; j < sortedSkills.Count; j++)
            {
                if (stack[i].skillData.IsEqual(sortedSkills[j]))
                {
                    existing[j] = true;
                    skillFound = true;
                    skillSearchPos = j + 1;
                    break;
                }
            }

            if (!skillFound)
            {
            }
        }
        // Entries left false have no matching item view.
        for (int i = 0; i < existing.Count; i++)
        {
            if (!existing[i])
            {
            }
        }
    }
}

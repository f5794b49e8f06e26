/*
 * Drives one barracks hero card. Awake builds a UnitPaneVis child and hides the training panel.
 * SetHero stores the hero and calls UpdateVis, which switches the owned-only visuals and refreshes
 * the training panel. A tap marks an owned new hero as seen outside training mode, then raises
 * PaneClickedEvent. SetHero must run before UpdateVis or a tap, since both read hero.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class BarracksPaneMob : MonoBehaviour
{
    public delegate void PaneClickedEventHandler(BarracksPaneMob pane);

    public UnitPaneVis unitPaneVisPrefab;

    public BarracksPaneTrainingModule trainingPanel;
    
    public Animator levelUpAnimator;      //animation to play when skill is upgraded

    [HideInInspector]
    public Hero hero;
    
    //Components
    public UnitPaneVis heroPaneVis;

    //Events
    public event PaneClickedEventHandler PaneClickedEvent;

    void Awake()
    {
        hero = null;

        // Needs a Button on this GameObject; without one GetComponent returns null and this
        // throws.
        GetComponent<Button>().onClick.AddListener(Clicked);

        heroPaneVis = Instantiate(unitPaneVisPrefab);
        heroPaneVis.transform.SetParent(transform, false);
        // The first child draws first, so the card art renders behind later children such as the
        // training panel.
        heroPaneVis.transform.SetAsFirstSibling();
        heroPaneVis.ShowStatus(true);

        trainingPanel.gameObject.SetActive(false);
    }

    public void SetHero(Hero hero)
    {
        this.hero = hero;
        if (hero.isOwned)
        { //show the notification tag if it's a new hero (already owned)
            heroPaneVis.ShowNotification(true);
        }
        trainingPanel.InitPanel(this, hero);

        UpdateVis();
    }

    public void UpdateVis()
    {
        heroPaneVis.SetUnit(hero);
        // The else branch re-enables what this hides, so a later call after ownership changes
        // restores it.
        if (!hero.isOwned)
        {
            heroPaneVis.SetDisabledView(true);
            heroPaneVis.rarityGem.gameObject.SetActive(false);
            heroPaneVis.levelTxt.gameObject.SetActive(false);
            heroPaneVis.starDisplay.Hide();
        }
        else
        {
            heroPaneVis.SetDisabledView(false);
            heroPaneVis.rarityGem.gameObject.SetActive(true);
            heroPaneVis.levelTxt.gameObject.SetActive(true);
            heroPaneVis.starDisplay.Show();
        }

        trainingPanel.UpdateVis();
    }

    void Clicked()
    {
        BarracksMenuMob barracksMenu = Menus.Instance.barracksMenu;

		if (barracksMenu.trainingMode == false && hero.isOwned && hero.isNew)
		{ //don't show new notification if in training mode
            heroPaneVis.SetUnitSeen();
		}

        // With no subscribers the event is null, and invoking it would throw.
        if (PaneClickedEvent != null)
        {
            PaneClickedEvent(this);
        }
    }

    public void PlayLevelUpAnimation()
    {
        if (levelUpAnimator == null)
        {
            return;
        }
        else
        {
            if (Menus.Instance.barracksMenu.trainingMode)
            {
                levelUpAnimator.SetTrigger("SkillUp");
            }
        }
    }
}

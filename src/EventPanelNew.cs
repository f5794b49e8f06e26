/*
 * Drives the newer events side panel. Once a second it refreshes every EventPaneNew under content,
 * counts how many report themselves visible, and shows or hides the hideMe object to match. Panes
 * placed under content in the scene are collected once in Awake. PassiveEventPane instances are
 * created and destroyed at runtime as passive events start and end, and they sit in eventPanes as
 * well as their own list so they are refreshed with the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventPanelNew : MonoBehaviour
{
    public GameObject hideMe;
	public Button openCloseTabBtn;

    public Animator animator;
    public Transform content;

    public GameObject passiveEventPanePrefab;

    /// <summary>
    /// Every pane refreshed by UpdateEvents. Passive panes are kept in both lists, so removing one
    /// must touch both.
    /// </summary>
    private List<EventPaneNew> eventPanes;
    private List<PassiveEventPane> passiveEventPanes;

    /// <summary>
    /// Open state of the side tab, toggled by the tab button.
    /// </summary>
    private bool open;
	private FeatureUnlock questFeatureUnlock;

    private void Awake()
    {
		openCloseTabBtn.onClick.AddListener(OpenCloseClicked);

        eventPanes = new List<EventPaneNew>();
        // Only direct children of content that carry an EventPaneNew are collected.
        foreach (Transform child in content)
        {
            EventPaneNew pane = child.GetComponent<EventPaneNew>();
            if(pane != null)
                eventPanes.Add(pane);
        }

        passiveEventPanes = new List<PassiveEventPane>();

        //hide self, UpdateEvents will reveal if needed
        hideMe.SetActive(false);
		// UpdateEvents runs right away and then every second.
		InvokeRepeating("UpdateEvents", 0, 1);
    }

    private void OnEnable()
    {
        // Reapplies the stored flag so the animator matches it after the object is enabled again.
        animator.SetBool("Open", open);
    }

    private void UpdateEvents()
    {
        // Nothing is refreshed until SKU settings have loaded, so hideMe stays hidden until then.
        if (!SKUSettings.Instance.settingsLoaded)
            return;

        // Passive panes are synced first so newly created panes are refreshed and counted in the
        // same pass.
        CheckForPassiveEventPanes();

        int visableEvents = 0;
        foreach(EventPaneNew pane in eventPanes)
        {
            if (pane.UpdatePane())
                visableEvents++;
        }

        // hideMe is switched only when its state needs to change.
        if (!hideMe.activeSelf && visableEvents > 0)
		{
            hideMe.SetActive(true);
        }
        else if (hideMe.activeSelf && visableEvents == 0)
		{
            hideMe.SetActive(false);
        }
    }

    private void CheckForPassiveEventPanes()
    {
		// The quests unlock is fetched once and reused. While it is locked, no passive panes are
		// created or removed.
		if(questFeatureUnlock == null)
			questFeatureUnlock = Secure.PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Quests, 0);

		if(!questFeatureUnlock.unlocked)
		    return;

        // Each passive event type except Unknown has at most one pane. A pane is created when an
        // event of that type is active and none exists, and destroyed when it exists but no event
        // is active.
        foreach (PassiveEventType type in Enum.GetValues(typeof(PassiveEventType)))
        {
            if (type == PassiveEventType.Unknown)
                continue;

            PassiveEventPane pane = passiveEventPanes.Find(q => q.passiveEventType == type);
            SKUPassiveEvent evnt = SKUSettings.Instance.GetActivePassiveEvent(type);
            if (pane == null)
            {
                //if pane was not found then check to see if an event was active and we should create the pane
                if (evnt != null)
                {
                    GameObject paneObj = Instantiate(passiveEventPanePrefab);
                    // Parenting with worldPositionStays false keeps the prefab's local layout
                    // under content.
                    paneObj.transform.SetParent(content, false);

                    pane = paneObj.GetComponent<PassiveEventPane>();
                    // Init runs after parenting and sets the pane's type, title, icon and progress
                    // data.
                    pane.Init(type, evnt);

                    passiveEventPanes.Add(pane);
                    eventPanes.Add(pane);
                }
            }
            else
            {
                //if pane was found but there is no active event, then we need to delete it
                if (evnt == null)
                {
                    passiveEventPanes.Remove(pane);
                    eventPanes.Remove(pane);
                    // The pane is removed from both lists before it is destroyed, so no later
                    // refresh reaches it.
                    Destroy(pane.gameObject);
                }
            }
        }
    }

    private void OpenCloseClicked()
    {
        open = !open;
        animator.SetBool("Open", open);
        SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1, 1f);
    }
}

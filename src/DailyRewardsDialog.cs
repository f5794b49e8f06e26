/*
 * Shows a monthly daily-reward calendar. Awake builds 24 reward panes once. Open takes the first
 * active daily-rewards event and looks up its reward list. It then marks each pane collected,
 * collectable or pending from the profile's consecutive-day count. Collecting plays the current
 * pane's animation; its callback closes the dialog, opens the reward dialog with that day's loot,
 * claims the reward and saves. While the dialog is open, a one-second repeating invoke refreshes
 * the countdown to the event's end, and Close cancels it. Open must run before any collect path,
 * because it sets rewards and currentMonthEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;


public class DailyRewardsDialog : Menu
{
    public Button backBtn;
	public TextMeshProUGUI timerTxt;
    public Button collectBtn;
    public GameObject collectedObj;
    public GameObject completedObj;
    public Transform content;
    public DailyRewardPane panePrefab;

    // Dynamic ui
    private List<DailyRewardPane> panes;

    // data
    private SKUDailyRewardEvent currentMonthEvent;
    private List<SKUDailyReward> rewards;

    // localization
    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI lblCollectBtn;
    public TextMeshProUGUI lblCompleted;
    public TextMeshProUGUI lblCollectComeBackAgain;


    // Initialisation.
    void Awake()
    {
        lblTitle.text = Localization.Instance.GetText("DailyRewardsDlg.Title");
        lblCollectBtn.text = Localization.Instance.GetText("DailyRewardsDlg.CollectBtn");
        lblCompleted.text = Localization.Instance.GetText("DailyRewardsDlg.Completed");
        lblCollectComeBackAgain.text = Localization.Instance.GetText("DailyRewardsDlg.CollectComeBackAgain");

        // set listeners
        backBtn.onClick.AddListener(BackClicked);
	    collectBtn.onClick.AddListener(CollectClicked);

	    // create the day panes
	    panes = new List<DailyRewardPane>();
	    // The pane count is fixed at 24, and Open stops before setting up panes unless the reward
	    // list has exactly this many entries.
	    for (int i = 0; i < 24; ++i) 
	    {
	        DailyRewardPane newPane = Instantiate<DailyRewardPane>(panePrefab);
	        newPane.transform.SetParent(content.transform, false);
	        panes.Add(newPane);
	    }
    }

    /**
     * Open, grab the rewards from the active event
     * set up the ui panes whith the rewards, and modifiy the Tabs so the 
     * correcet day and collectable is displayed.
     */
	public void Open()
	{
	    // get the daily reward events
	    List<SKUEvent> dailyEvents = SKUSettings.Instance.GetEvents(SKUEventType.DailyRewards, true);
	    // With no event returned, the dialog is never shown and no timer starts.
	    if(dailyEvents.Count <= 0)
	    {
	        Debug.LogWarning(Localization.Instance.GetText("DailyRewardsDlg.NoActiveEvent"));
	        return;
	    }

	    currentMonthEvent = (SKUDailyRewardEvent)dailyEvents[0];

        // This returns before Show, so a missing reward set leaves the dialog hidden.
        if (!SKUSettings.Instance.dailyRewards.rewards.ContainsKey(currentMonthEvent.rewardSetID))
        {
            Debug.LogWarning(Localization.Instance.GetText("DailyRewardsDlg.NoReward"));
            return;
	    }

        Show();

	    UpdateTimer();
	    // From here on the dialog is visible and the timer runs until Close cancels it, even if
	    // the count check below returns early.
	    InvokeRepeating("UpdateTimer", 1f, 1f);

	    rewards = SKUSettings.Instance.dailyRewards.rewards[currentMonthEvent.rewardSetID];

	    // check if we got enough panes for all the days
	    if (rewards.Count != panes.Count)
	    {
	        Debug.LogWarning("Daily Rewards Dialog: Reward Count doesn't match pane count");
            return;
	    }


        // There are three exclusive outcomes. A completed calendar shows only completedObj.
        // Otherwise the collect button shows while today's reward is pending, and collectedObj
        // shows once it has been taken.
        if (Secure.PlayerProfile.Instance.dailyRewards.IsComplete())
        {
            collectBtn.gameObject.SetActive(false);
            collectedObj.SetActive(false);
            completedObj.SetActive(true);
        }
        else
        {
            collectBtn.gameObject.SetActive(Secure.PlayerProfile.Instance.dailyRewards.HasDailyReward());
            collectedObj.SetActive(!Secure.PlayerProfile.Instance.dailyRewards.HasDailyReward());
            completedObj.SetActive(false);
        }

	    // update the panes
        SetupPanes(currentMonthEvent); 
	}


    private void Close()
    {
        CancelInvoke("UpdateTimer");

        Hide();
    }


    /// <summary>
    /// While a reward is pending, backing out collects it instead of closing. The dialog closes
    /// directly here only when nothing is pending.
    /// </summary>
    public override void BackClicked()
    {
        // if the player hasn't collected
        // we wanna show the thingys
        if(Secure.PlayerProfile.Instance.dailyRewards.HasDailyReward())
        {
            CollectClicked();
        }
        else
        {
            Close();
        }
    }

    /**
     * Setup which Day animated and is collectable by consulting the dailyReward
     * entry in the ProfilePlayer
     */
    private void CollectClicked()
    {
        // Interaction stays off for the whole collect animation, and CollectAnimFinished turns it
        // back on.
        SetInteractable(false);

        // daysInARow serves as the zero-based index of today's pane: with 3 days collected, pane 3
        // (day 4) animates.
        DailyRewardPane pane = panes[Secure.PlayerProfile.Instance.dailyRewards.daysInARow];
        pane.Collect(CollectAnimFinished);

    }

    private void CollectAnimFinished()
    {
        SetInteractable(true);

        // The loot is read with the same index before ClaimDailyReward and the save run below.
        SKUDailyReward reward = rewards[Secure.PlayerProfile.Instance.dailyRewards.daysInARow];
        LootSet lootSet = reward.GetLootSet();

        // Continue with rest 
        Close();

        Menus.Instance.rewardItemsDialog.Open(lootSet, Localization.Instance.GetText("DailyRewardsDlg.ClaimDialigTitle"));

        Secure.PlayerProfile.Instance.dailyRewards.ClaimDailyReward();
        Secure.PlayerProfile.Instance.Save(true);
    }

    private void SetupPanes(SKUDailyRewardEvent currentMonthEvent)
    {
        int daysCollected = Secure.PlayerProfile.Instance.dailyRewards.daysInARow;

        // dayIndex walks alongside panes, and rewards has the same count (Open checked this), so
        // rewards[dayIndex] stays in range.
        int dayIndex = 0;
        foreach (DailyRewardPane pane in panes)
        {
            // init the pane at least
            pane.Init(dayIndex + 1, rewards[dayIndex], currentMonthEvent);

            // With daysInARow 3, panes 0–2 are Collected. Pane 3 is Collectable if today's reward
            // is pending and CollectMe otherwise. Panes 4 onward are CollectMe.
            if (dayIndex < daysCollected)
            {
                pane.ShowState(DailyRewardState.Collected);
            }
            else if (dayIndex == daysCollected)
            {
                if (Secure.PlayerProfile.Instance.dailyRewards.HasDailyReward())
                {
                    pane.ShowState(DailyRewardState.Collectable);
                }
                else
                {
                    pane.ShowState(DailyRewardState.CollectMe);
                }
            }
            else
            {
                pane.ShowState(DailyRewardState.CollectMe);
            }

            ++dayIndex;
        }
    }

    private void UpdateTimer()
    {
        // The countdown is recomputed on each tick from currentMonthEvent's end date, so Open must
        // have set the event first.
        timerTxt.text = Localization.Instance.GetFormatedText("DailyRewardsDlg.ResetsIn", "Time", TimeUtils.TimeRemainingToTKFormat(TimeUtils.GetTimeRemainning(currentMonthEvent.endDate)));
    }

    
}

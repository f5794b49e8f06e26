/*
 * Holds wizard-tower tickets, a free-ticket timer, the saved floor team and the SKU id of the game
 * event that the tower state belongs to. Validate attaches the profile and fills in missing lists.
 * Ticket changes and Update depend on it, because they notify and save through the profile. Update
 * grants one free ticket each time the timer passes and restarts the timer from now.
 * CheckGameEvent clears the saved floor team whenever a different event id arrives.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Secure;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class WizardsTower
{
    public ObscuredInt wizardTowerTickets;
    public DateTime nextFreeTicketDate = DateTime.MinValue;
    [NonSerialized]
    [JsonIgnore]
    private PlayerProfile profile;
    public List<TeamMemberDef> floorTeam;

    public delegate void WizardTowerTicketsChangedEventHandler(int newWizardTowerTicketsAmount, int change);
    public event WizardTowerTicketsChangedEventHandler WizardTowerTicketsChangedEvent;


    public static bool enableBossFight = true;
    public static int bossFightFloors = 1;

    public const int maxLevel = 30;

    public string currentGameEventSkuId;
    public List<CatacombRulesetType> wizardTowerCatacombRulesetTypes;


    public WizardsTower() { }


    public void InitDefault()
    {
        // A new tower's first free ticket comes at the next midnight from TimeUtils; later ones
        // follow refreshWizTowerTime hours.
        nextFreeTicketDate = TimeUtils.GetNextMidnightDateTime();
    }

    public void Validate(PlayerProfile profile)
    {
        this.profile = profile;

        if (floorTeam == null)
        {
            floorTeam = new List<TeamMemberDef>();
        }

        if (wizardTowerCatacombRulesetTypes == null)
        {
            wizardTowerCatacombRulesetTypes = new List<CatacombRulesetType>();
        }
    }

    public void AddWizardTowerTickets(int amount)
    {
        // Zero or negative amounts are refused with a warning, so removing tickets must go through
        // SubtractWizardTowerTickets.
        if (amount <= 0)
        {
            UnityEngine.Debug.LogWarning("Warning Profile: AddWizardTowerTickets() amount is 0 or less, why are you calling this function?");
            return;
        }

        wizardTowerTickets += amount;

        profile.CollectableChanged();

        if (WizardTowerTicketsChangedEvent != null)
        {
            WizardTowerTicketsChangedEvent(wizardTowerTickets, amount);
        }
    }

    public void SubtractWizardTowerTickets(int amount)
    {
        if (amount <= 0)
        {
            UnityEngine.Debug.LogWarning("Warning Profile: SubtractWizardTowerTickets() amount is 0 or less, why are you calling this function?");
            return;
        }

        wizardTowerTickets -= amount;

        profile.CollectableChanged();

        if (WizardTowerTicketsChangedEvent != null)
        {
            WizardTowerTicketsChangedEvent(wizardTowerTickets, -amount);
        }

        // An overdraft is clamped to 0 and logged, so callers should check the balance first.
        if (wizardTowerTickets < 0)
        {
            wizardTowerTickets = 0;
            UnityEngine.Debug.LogWarning("Warning Profile: SubtractWizardTowerTickets() wizardTowerTickets has gone below 0! Have you forgotten to check how much wizardTowerTickets you have before trying to take it away?");
        }
    }

    public TimeSpan FreeTicketTimeRemainning()
    {
        return TimeUtils.GetTimeRemainning(nextFreeTicketDate);
    }


    public void Update()
    {
        // Only one ticket is granted per Update, however long the timer has been overdue, and the
        // next timer counts from now, not from the missed due time. For example, with a 4-hour
        // refresh and 10 hours missed, one ticket is granted and the next is due 4 hours from now.
        if (nextFreeTicketDate <= TimeUtils.ServerTimeUTC)
        {           
            AddWizardTowerTickets(1);
            nextFreeTicketDate = TimeUtils.ServerTimeUTC + TimeSpan.FromHours(SKUSettings.Instance.wizardTowerSettings.refreshWizTowerTime);
            
            profile.Save();
        }
    }

    /// <summary>
    /// Moves the due time earlier; if it lands in the past, the next Update grants the ticket.
    /// </summary>
    public void DeductFromNextTicketTime(float timeMins)
    {
        nextFreeTicketDate = nextFreeTicketDate.AddMinutes(-timeMins);
    }

    public void CheckGameEvent(GameEvent gameEvent)
    {
        if (gameEvent == null)
            return;

        // Compares by SKU id, so the first event seen, while the stored id is still null, also
        // resets the team.
        if (currentGameEventSkuId != gameEvent.skuEvent.id)
        {
            currentGameEventSkuId = gameEvent.skuEvent.id;
            ResetMonsters();            
            
            profile.Save();
        }
    }

    public void ResetMonsters()
    {
        floorTeam = new List<TeamMemberDef>();
    }
}

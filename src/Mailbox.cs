/*
 * Holds reward mails in the player profile and turns a mail's loot into a rewards dialog when it
 * is claimed. Each mail keeps a live LootSet that is not serialized; it is flattened into
 * storedLoot before serialization and rebuilt from it afterwards, tagged with the mail's loot
 * source. Mailbox keeps plain and event mails in separate lists, merges them newest first for
 * display, and saves the profile after each change. Validate must run first to set the profile
 * reference and create both lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Secure;
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A gift mail; viewed and rewardApplied are separate flags, so a mail can be read without being
/// claimed.
/// </summary>
[Serializable]
public class BaseMail : ISerializationCallbackReceiver
{
    public string heading;
    public string message;
    public bool viewed;
    public bool rewardApplied;
    public DateTime CreatedDateUTC;
    public List<LootDef> storedLoot;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    public LootSet lootSet;

    public BaseMail() //Default constructor needed for reflection
    {
    }

    public void Init(string title, string message, LootSet lootSet)
    {
        this.heading = title;
        this.message = message;
        this.lootSet = lootSet;
        this.CreatedDateUTC = TimeUtils.ServerTimeUTC;
    }

    /// <summary>
    /// These attribute hooks let serializers that honor OnSerializing and OnDeserialized, such as
    /// Newtonsoft.Json, run the same loot conversion that Unity triggers through
    /// ISerializationCallbackReceiver.
    /// </summary>
    [OnSerializing]
    private void CallOnBeforeSerialize(StreamingContext context)
    {
        OnBeforeSerialize();
    }

    [OnDeserialized]
    private void CallOnAfterDeserialize(StreamingContext context)
    {
        OnAfterDeserialize();
    }

    public void OnBeforeSerialize()
    {
        // A mail without loot gets an empty gift set, so the conversion below never runs on null.
        if (lootSet == null)
        {
            lootSet = new LootSet(true, AnalyticsManager.LootSources.Gift);
        }

        storedLoot = lootSet.ConvertToLootDefs();
    }

    public void OnAfterDeserialize()
    {
        // Uses the virtual GetLootSource, so an event mail is rebuilt with the Event source rather
        // than Gift.
        lootSet = new LootSet(true, GetLootSource());
        lootSet.AddRewardDefs(storedLoot);
    }

    public bool HasLoot()
    {
        if (lootSet == null || lootSet.loot == null)
        {
            return false;
        }

        return lootSet.loot.Count > 0;
    }

    public virtual AnalyticsManager.LootSources GetLootSource()
    {
        return AnalyticsManager.LootSources.Gift;
    }

    /// <summary>
    /// Shows the converted loot in the rewards dialog only when loot exists and has not been
    /// applied; the flag is set and the sound plays on every call, so a second call opens no
    /// dialog.
    /// </summary>
    public void Apply()
    {
        if (lootSet != null && !rewardApplied)
        {
            lootSet.lootSource = this.GetLootSource();
            LootSet set = lootSet.Convert(LootSetConvertConfig.CreateDefault());

            Menus.Instance.rewardItemsDialog.Open(set, Localization.Instance.GetText("Mail.Rewards"));
        }

        rewardApplied = true;
        SoundManager.PlaySFX(AudioEffectType.UI_BUY);
    }
}

[Serializable]
public class GameEventRewardMail : BaseMail
{
    public string eventID;

    public GameEventRewardMail() //Default constructor needed for reflection
    {

    }

    public override AnalyticsManager.LootSources GetLootSource()
    {
        return AnalyticsManager.LootSources.Event;
    }

    /// <summary>
    /// Takes the loot from the event's completed reward bracket at bracketIndex; if that entry is
    /// null the mail keeps its heading and date but gets no loot or message.
    /// </summary>
    public void Init(GameEvent gameEvent, int bracketIndex, int keeperLevel)
    {
        this.heading = FormatMailHeading(gameEvent.skuEvent.type);
        this.eventID = gameEvent.eventID;           
        this.CreatedDateUTC = TimeUtils.ServerTimeUTC;

        SKUEventRewardBracket bracket = null;

            bracket = gameEvent.GetCompletedRewardBrackets()[bracketIndex];
        
        if (bracket == null)
        {
            Debug.LogError("Created Event Reward Mail & game event had no completed reward bracket loots");
            return;
        }

        this.lootSet = bracket.GetLootSet();
        this.lootSet.Convert(LootSetConvertConfig.CreateDefault());
        this.message = FormatMailMessage(gameEvent, bracket);
    }

    private string FormatMailHeading(SKUEventType type)
    {
        // The two boss portal types pass an English fallback title; other types rely on the
        // localized key alone.
        if (type == SKUEventType.BossPortalPlayers)
            return Localization.Instance.GetText("Quests.EventComplete." + type.ToString()+ ".Title", "Boss Portal Event Complete"); 
        else if (type == SKUEventType.BossPortalGuilds)
            return Localization.Instance.GetText("Quests.EventComplete." + type.ToString() + ".Title", "Boss Portal Guild Event Complete");
        else
            return Localization.Instance.GetText("Quests.EventComplete." + type.ToString() + ".Title");
    }

    private string FormatMailMessage(GameEvent gameEvent, SKUEventRewardBracket bracket)
    {
        // Fills the message placeholders: an end date formats as year-month-day, and a threshold
        // of 0.05 formats with "0%" as "5%".
        string endDate = gameEvent.skuEvent.endDate.ToString("yyyy-MM-dd");
        string placingPercent = bracket.threshold.ToString("0%");
        string eventName = gameEvent.skuEvent.type.ToString();
        // rank is zero-based, so it is shown plus one; a rank of 1499 prints as "1,500" under a
        // culture that groups digits with commas.
        string rank = (gameEvent.rank + 1).ToString("N0");

        if (gameEvent.skuEvent.type == SKUEventType.BossPortalPlayers)
        {
            return Localization.Instance.GetFormatedText("Quests.EventComplete." + eventName + ".Message",
                "Your adventures in the Boss Portal during the week ending [EndDate] placed you in the top [Rank]",
                    new string[] { "EndDate", "PlacingPercent", "Rank" },
                    new string[] { endDate, placingPercent, rank });
        }
        else if (gameEvent.skuEvent.type == SKUEventType.BossPortalGuilds)
        {
            return Localization.Instance.GetFormatedText("Quests.EventComplete." + eventName + ".Message",
                "Your Guild achieved top [Rank] in the Boss Portal during the week ending [EndDate]!",
                    new string[] { "EndDate", "PlacingPercent", "Rank" },
                    new string[] { endDate, placingPercent, rank });
        }


        return Localization.Instance.GetFormatedText("Quests.EventComplete." + eventName + ".Message",
            new string[] { "EndDate", "PlacingPercent", "Rank" },
            new string[] { endDate, placingPercent, rank });
    }
}

/// <summary>
/// Player mailbox; plain and event mails live in separate lists but are always listed together.
/// </summary>
[Serializable]
public class Mailbox
{
    public List<BaseMail> rewardMail;
    public List<GameEventRewardMail> gameEventRewardMail;

    /// <summary>
    /// Set only by Validate; adding, viewing, applying or deleting before Validate dereferences a
    /// null profile.
    /// </summary>
    [NonSerialized]
    [JsonIgnore]
    private PlayerProfile profile;

    public void Validate(PlayerProfile profile)
    {
        this.profile = profile;

        if (rewardMail == null)
        {
            rewardMail = new List<BaseMail>();
        }

        if (gameEventRewardMail == null)
        {
            gameEventRewardMail = new List<GameEventRewardMail>();
        }
    }

    /// <summary>
    /// Saves straight away and then tells the profile its collectable state changed.
    /// </summary>
    public void AddRewardMail(BaseMail mail)
    {
        this.rewardMail.Add(mail);
        profile.Save();
        profile.CollectableChanged();
    }

    public void AddGameEventReward(GameEventRewardMail mail)
    {
        this.gameEventRewardMail.Add(mail);
        profile.Save();
        profile.CollectableChanged();
    }

    //Get the full mail list, includes unread mail
    public List<BaseMail> GetAllMail()
    {
        // A fresh list each call, so sorting never reorders the stored lists.
        List<BaseMail> mail = new List<BaseMail>();
        mail.AddRange(this.rewardMail);
        mail.AddRange(this.gameEventRewardMail.ConvertAll(o => (BaseMail)o));
        mail.Sort(SortByCreatedDate);

        return mail;
    }

    /// <summary>
    /// Newest first: a later a returns -1 and sorts ahead of b.
    /// </summary>
    public int SortByCreatedDate(BaseMail a, BaseMail b)
    {
        if (a.CreatedDateUTC > b.CreatedDateUTC) return -1;
        if (a.CreatedDateUTC < b.CreatedDateUTC) return 1;

        return 0;
    }

    //Get the unread mail list
    public List<BaseMail> GetUnreadMail()
    {
        List<BaseMail> unreadMail = new List<BaseMail>();

        // Built from GetAllMail, so unread mail is also newest first; counting rebuilds and sorts
        // every mail each time.
        foreach (BaseMail mail in GetAllMail())
        {
            if (!mail.viewed)
            {
                unreadMail.Add(mail);
            }
        }

        return unreadMail;
    }

    public int GetUnreadMailCount()
    {
        return GetUnreadMail().Count;
    }

    public void ViewMail(BaseMail mail)
    {
        mail.viewed = true;
        profile.Save();
        profile.CollectableChanged();
    }

    /// <summary>
    /// Claims the mail but leaves it in the box; Apply sets rewardApplied and the save persists it.
    /// </summary>
    public void ApplyMail(BaseMail mail)
    {
        mail.Apply();
        profile.Save();
    }

    public void DeleteMail(BaseMail mail)
    {
        // An event mail is removed from its own list; the rewardMail removal that follows then
        // finds nothing. A null mail removes nothing but still saves.
        if (mail is GameEventRewardMail)
        {
            this.gameEventRewardMail.Remove((GameEventRewardMail)mail);
        }

        if (mail != null)
        {
            this.rewardMail.Remove(mail);
        }

        profile.Save();
    }
}

/*
 * Awards score points to one event type. The LootDef stores the event type followed by the point
 * count. Apply looks up the active game event of that type at apply time and adds the points to
 * its score. Merge sums points only between entries for the same event. The name shown to the
 * player includes the event's display string.
 */
using System;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootEventPoints : ILoot
{
    public SKUEventType eventType;
    public int points;

    public LootEventPoints(SKUEventType eventType, int points)
    {
        this.eventType = eventType;
        this.points = points;
    }

    public LootType GetLootType()
    {
        return LootType.EventPoints;
    }
    public int GetBonusQuantity()
    {
        return 0;
    }
    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // Index 0 holds the event type and index 1 the points, matching the reads in
        // FromRewardDef.
        def.Init(GetLootType(), new int[] { (int)this.eventType, this.points });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        SKUEventType eventType = (SKUEventType)from.intValues[0];
        int points = from.intValues[1];

        LootEventPoints eventPoints = new LootEventPoints(eventType, points);
        return eventPoints;
    }
    
    public void Apply()
    {
        // The event is resolved when Apply runs, not when the entry is created.
        GameEvent evt = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(this.eventType);
        // If no event of this type is active, Apply does nothing and the points are not stored
        // anywhere.
        if (evt != null) {
            evt.AddScore(this.points);
        }
    }
    
    public bool Merge(ILoot combine)
    {
        LootEventPoints data = (LootEventPoints)combine;
        // Points for different events are kept apart. In that case the method returns false and
        // leaves both entries unchanged.
        if (data.eventType != this.eventType) {
            return false;
        }
        points += data.points;
        return true;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddEventPoints(this.eventType, this.points);
    }

    public int GetQuantity()
    {
        return this.points;
    }

    public string GetName()
    {
        // Fills the "EventName" placeholder with the event type's display string.
        return Localization.Instance.GetFormatedText("LootItem.EventPoints.Name", "EventName",
            SKUEventTypeParser.ToString(this.eventType));
    }

    public int GetLevel()
    {
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return true;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        LootItemSpriteLayout[] layout = new LootItemSpriteLayout[1];
        
        return layout;
    }

    public Sprite[] GetSprites()
    {
        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        Sprite[] sprites = new Sprite[1];
        {
            sprites[0] = theme.eventPoints;
        }

        return sprites;
    }

    public string GetItemTitle()
    {
        return string.Empty;
    }

    public string GetItemMessage()
    {
        return this.GetName();
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
}

/*
 * Keeps a saved list of per-player GameEvent records and pairs each one with the SKU reward event
 * that SKUSettings currently reports. GetGameEventsOfType asks SKUSettings for events of one type
 * and keeps only SKURewardEvent instances. It maps each of those through GetEventForSKU, which
 * finds the stored record by id or creates and stores a new one. GetAllGameEvents joins eight
 * event types in a fixed order. Validate must run on a loaded instance before any lookup, because
 * GetEventForSKU iterates gameEvents.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class GameEventManager
{
    /// <summary>
    /// Saved records matched by eventID. The list grows whenever a lookup meets an SKU event id
    /// that is not yet stored, and nothing here removes entries.
    /// </summary>
    public List<GameEvent> gameEvents;
    public DateTime lastEventsCheckUTC;

    public GameEventManager() { }

    public void Validate()
    {
        // Loaded data may lack the list, and GetEventForSKU would fail on a null list, so an empty
        // one is restored.
        if (gameEvents == null)
        {
            gameEvents = new List<GameEvent>();
        }
    }

    /// <summary>
    /// The result follows the type order below, then SKUSettings' order within each type. Event
    /// types not listed here are left out.
    /// </summary>
    public List<GameEvent> GetAllGameEvents(bool activeOnly = false)
    {
        List<GameEvent> ret = new List<GameEvent>();

        ret.AddRange(GetGameEventsOfType(SKUEventType.AttackTower, activeOnly));
        ret.AddRange(GetGameEventsOfType(SKUEventType.Catacombs, activeOnly));
        ret.AddRange(GetGameEventsOfType(SKUEventType.Prestige, activeOnly));
        ret.AddRange(GetGameEventsOfType(SKUEventType.HeroBattle, activeOnly));
        ret.AddRange(GetGameEventsOfType(SKUEventType.WizardsTower, activeOnly));
        ret.AddRange(GetGameEventsOfType(SKUEventType.BossPortal, activeOnly));
        ret.AddRange(GetGameEventsOfType(SKUEventType.BossPortalGuilds, activeOnly));
        ret.AddRange(GetGameEventsOfType(SKUEventType.BossPortalPlayers, activeOnly));

        return ret;
    }

    /// <summary>
    /// Takes the first active event of the type in SKUSettings order. It returns null when none are
    /// active and ignores any further active events of the same type.
    /// </summary>
    public GameEvent GetActiveGameEvent(SKUEventType eventType)
    {
        List<GameEvent> gameEvents = GetGameEventsOfType(eventType, true);
        if (gameEvents != null && gameEvents.Count > 0)
            return gameEvents[0];
        else
            return null;
    }

    public List<GameEvent> GetGameEventsOfType(SKUEventType eventType, bool activeOnly = false)
    {
        List<SKUEvent> events = SKUSettings.Instance.GetEvents(eventType, activeOnly);

        List<GameEvent> ret = new List<GameEvent>();
        foreach (SKUEvent skuEvent in events)
        {
            // SKU events that are not reward events are skipped, so the result can be shorter than
            // the list from SKUSettings.
            SKURewardEvent rewardEvent = skuEvent as SKURewardEvent;
            if (rewardEvent != null)
            {
                GameEvent gameEvent = GetEventForSKU(rewardEvent);

                ret.Add(gameEvent);
            }
        }

        return ret;
    }

    private GameEvent GetEventForSKU(SKURewardEvent rewardEvent)
    {
        foreach (GameEvent gameEvent in gameEvents)
        {
            if (gameEvent.eventID == rewardEvent.id)
            {
                // Every lookup re-attaches the current SKU definition, so the stored record points
                // at the latest object from SKUSettings.
                gameEvent.skuEvent = rewardEvent;
                return gameEvent;
            }
        }
        
        // On the first sighting of this id, the new record starts with default score and other
        // fields. It is added to the list so later lookups and saves see it.
        GameEvent newEvent = new GameEvent();
        newEvent.eventID = rewardEvent.id;
        newEvent.skuEvent = rewardEvent;
        gameEvents.Add(newEvent);

        return newEvent;
    }

    public GameEvent GetLastActiveGameEvent(SKUEventType eventType)
    {
        // Takes the last of all events of the type in SKUSettings order, active or not. It returns
        // null when there are none.
        List <GameEvent> gameEvents = GetGameEventsOfType(eventType);        

        if (gameEvents != null && gameEvents.Count > 0)
            return gameEvents[gameEvents.Count - 1];
        else
            return null;
    }
}

using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HeroLootDef
{
    public List<float> heroRarityMultiplier;//bonus to the stone compared to number of other open stones, so commons are still better

    public int resetTimeMins = 480;//8 hours
    public int lastMinuteCount = 10;
    public float gemsToOpenPerLastMinutes = 0.30f;
    public float gemsToOpenPerMinute = 0.10f;

    public HeroLootDef()
    {
    }
}

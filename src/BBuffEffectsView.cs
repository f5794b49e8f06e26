/*
 * Reference-counted particle effect attached to one unit. Overlapping buffs share a single spawned
 * instance, which is created on the first add and told to stop emitting when the count returns to
 * zero.
 */
using UnityEngine;

public class BBuffEffectsView
{
    private int buffCounter = 0;
    private Transform buffInstance;

    public BUnitView unit;
    public UnitAttachTo attachTo;
    public Transform prefab;

    public BBuffEffectsView(BUnitView unit, Transform prefab, UnitAttachTo attachTo = UnitAttachTo.ZeroPos)
    {
        this.unit = unit;
        this.prefab = prefab;
        this.attachTo = attachTo;
    }

    /// <summary>
    /// Only the 0 → 1 transition spawns the prefab, so later stacks just raise the count.
    /// </summary>
    public void AddEffect()
    {
        if (buffCounter == 0)
        {
            buffInstance = unit.SpawnAttachedPrefab(prefab, attachTo, true);
        }

        buffCounter++;
    }

    public void RemoveEffect()
    {
        // Assumes a matching AddEffect came first. Only reaching exactly zero stops the instance.
        buffCounter--;
        if (buffCounter == 0)
        {
            buffInstance.GetComponent<BParticleSystemAutoDestroy>().EndEmission();
            buffInstance = null;
        }
    }

    /// <summary>
    /// Clears all stacks at once and returns how many there were. For example, 3 stacks returns 3
    /// and ends emission once.
    /// </summary>
    public int EndEffect() {
        int count = buffCounter;
        if (buffCounter > 0) {
            buffCounter = 0;
            buffInstance.GetComponent<BParticleSystemAutoDestroy>().EndEmission();
            buffInstance = null;
        }
        return count;
    }
}

/*
 * Destroys its GameObject once none of its active particle systems has particles left. Awake
 * collects this object's and its children's systems; EndEmission stops looping and emission so the
 * existing particles die out, and Update then removes the object.
 */
using UnityEngine;
using System.Collections.Generic;
using DragonBones.Animation;
using DragonBones.Armatures;
using DragonBones.Core;
using DragonBones.Factorys;

public class BParticleSystemAutoDestroy : MonoBehaviour
{
    [HideInInspector]
    public List<ParticleSystem> ps;

    public int aliveCount = 0;
    public bool endCalled = false;

    public void Awake()
    {
        ps = new List<ParticleSystem>();
        var mainPs = this.GetComponent<ParticleSystem>();
        if (mainPs != null)
        {
            ps.Add(mainPs);
        }

        // GetComponentsInChildren also returns the system on this object, so the main system can
        // be listed twice; that only raises aliveCount and does not change when it reaches zero.
        var subPs = GetComponentsInChildren<ParticleSystem>();
        ps.AddRange(subPs);
    }

    public void Update()
    {
        // Destroyed systems and inactive objects count as not alive, so an effect with no systems,
        // or with only inactive ones, is destroyed on its first Update.
        aliveCount = 0;
        foreach (var onePs in ps)
        {
            if (onePs == null)
            {
                Debug.LogError("Destroyed " + name);
                continue;
            }
            if (onePs.gameObject.activeInHierarchy)
            {
                if (onePs.IsAlive())
                {
                    ++aliveCount;
                }
            }
        }
        if (aliveCount == 0)
        {
            ps = null;
            Destroy(gameObject);
        }
    }

    public void EndEmission()
    {
        foreach (var onePs in ps)
        {
            if (onePs != null && onePs.gameObject.activeInHierarchy)
            {
                // Existing particles keep living until their lifetime ends; only new spawning
                // stops.
                onePs.loop = false;
                var emission = onePs.emission;
                emission.enabled = false;
            }
        }
        endCalled = true;
    }
}

/*
 * Switches emission on or off for every particle system in the list, without touching particles
 * that already exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class BParticleSystemEnabled : MonoBehaviour 
{
	public List<ParticleSystem> particleSystems;

	public void SetParticleSystemsActive(bool enabled)
	{
		foreach (var ps in particleSystems)
		{
            ps.enableEmission = enabled;
		}
	}
}

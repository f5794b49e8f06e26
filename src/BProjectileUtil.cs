/*
 * Provides projectile helpers: a fixed 1/30-second time step, a delegate type for work run per
 * time step, and a spawner that instantiates a prefab at a given position and rotation. The
 * spawner makes sure the instance has a BParticleSystemAutoDestroy component, adding one only when
 * the instance lacks it, so the same component is never added twice.
 */
using UnityEngine;

public class BProjectileUtil
{
	public static float fixedTimeStep = 1.0f/30.0f;
	public delegate void ProcessFixedTimeDelegate(float timeDelta);

	public static Transform SpawnAutoDestroyPrefab( 
		Transform prefab,
		Vector3 location,
        Quaternion rotation)
	{
		var spawnPos = Object.Instantiate (prefab, location,rotation);

		// apply a auto destroy to the spawned object
		var autoDes = spawnPos.gameObject.GetComponent<BParticleSystemAutoDestroy> ();

		if (autoDes == null) {
			autoDes = spawnPos.gameObject.AddComponent <BParticleSystemAutoDestroy>();
		}

		return spawnPos;
	}
}

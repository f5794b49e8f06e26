/*
 * Instantiates the prefab and parents it to this object each time Spawn is called.
 */
using UnityEngine;

public class ParticleSpawner : MonoBehaviour {
    public Transform prefab;

    public void Spawn()
	{
        Transform t = Instantiate(prefab);
		t.transform.parent = this.transform;
	}
	
}

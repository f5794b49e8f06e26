/*
 * Keeps this object at the target's position plus a fixed offset every frame.
 */
using UnityEngine;

public class MatchPosition : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

	public void Update() 
    {
        transform.position = target.position + offset;
	}
}

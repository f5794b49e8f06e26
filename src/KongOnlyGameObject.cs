/*
 * Deactivates its GameObject on wake unless TKProfileService.onKong is true.
 */
using UnityEngine;

// KONG
public class KongOnlyGameObject : MonoBehaviour
{
	void Awake()
	{
		// Doing this in Awake stops a hidden object from ever reaching Start.
		this.gameObject.SetActive(TKProfileService.onKong);
	}
}

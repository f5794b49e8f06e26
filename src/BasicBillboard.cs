using UnityEngine;

public class BasicBillboard : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		transform.LookAt(Camera.main.transform.position, -Vector3.up);
	}
}

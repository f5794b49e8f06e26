using UnityEngine;
using DragonBones;

public class DragonBonesWorldClock : MonoBehaviour {
	public int animatableCount;
	public int animationStatePoolCount;
	public int gotoAndPlayCount;
	public int instanceCount;

	public Transform target;

	void Awake () {
		instanceCount++;
	}

	void OnDestroy() {
		instanceCount--;
	}


	void Update () {
		DragonBones.Animation.WorldClock.Clock.AdvanceTime(Time.deltaTime);
	}
}

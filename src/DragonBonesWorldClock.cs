/*
 * Advances the shared DragonBones world clock by the frame time in every Update, and keeps a
 * static count of live instances mirrored into instanceCount for viewing. Each live instance
 * advances the clock, so two instances advance it twice per frame.
 */
using UnityEngine;
using DragonBones;

public class DragonBonesWorldClock : MonoBehaviour {
	public int animatableCount;
	public int animationStatePoolCount;
	public int gotoAndPlayCount;
	public int instanceCount;
	private static int liveInstanceCount;

	public Transform target;

	void Awake () {
		liveInstanceCount++;
		instanceCount = liveInstanceCount;
	}

	void OnDestroy() {
		liveInstanceCount--;
		instanceCount = liveInstanceCount;
	}


	void Update () {
		instanceCount = liveInstanceCount;
		DragonBones.Animation.WorldClock.Clock.AdvanceTime(Time.deltaTime);
	}
}

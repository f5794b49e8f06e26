/*
 * Limits how often a prefab is spawned onto a unit. Update counts the timer down by frame time.
 * Spawn fires only once the timer reaches zero, so the first spawn waits a full interval.
 */
using UnityEngine;
using UnityEngine.UI;


public class BSpawnPrefabLimitView {

	public Transform prefab;
	public float countdownTimer;
	private float countdownInterval = 1f;
	public BUnitView unit;

	public UnitAttachTo attachTo;



	public BSpawnPrefabLimitView( BUnitView unit, Transform prefab, float countdownInterval, UnitAttachTo attachTo=UnitAttachTo.ZeroPos ) {
		this.countdownInterval = countdownInterval;
		this.unit = unit;
		this.prefab = prefab;
		this.attachTo = attachTo;
		countdownTimer = countdownInterval;
	}

	public void Update() {
		countdownTimer -= Time.deltaTime;
	}

	public void Spawn() {
		if(countdownTimer <= 0) {
			unit.SpawnAttachedPrefab( prefab, attachTo, true );
			// Reset to the full interval, dropping any overshoot: with an interval of 1 and a
			// timer of -0.03, the next wait is 1, not 0.97.
			countdownTimer = countdownInterval;
		}
	}
}

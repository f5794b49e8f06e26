/*
 * Tints a unit's armature for active ailments and freezes its animation while any stun-type
 * ailment is active. Start and End keep a list of ailments, where the newest still present sets
 * the tint, and a stun counter that stops the animation above zero and plays it at zero or below.
 * Cure restores the base tint and cancels all counted stuns.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BUnitViewColorEffect {
	[HideInInspector]
	public BUnitView owner;

	public int totalStunCount;
	public List<BUnitViewColorEffectType> aliments = new List<BUnitViewColorEffectType>();

	public void Init(BUnitView owner) {
		this.owner = owner;
	}

	bool IsStun(BUnitViewColorEffectType aliment) {
		return aliment == BUnitViewColorEffectType.Freeze || aliment == BUnitViewColorEffectType.PhysicalStun;
	}

	Color GetBaseColor() {
		return owner.unitAsset.view.baseColor;
	}

	public Color GetColor(BUnitViewColorEffectType aliment) {
		switch (aliment) {
		case BUnitViewColorEffectType.Freeze:
			return Color.cyan;
		case BUnitViewColorEffectType.PhysicalStun:
			return Color.yellow;
		case BUnitViewColorEffectType.Poison:
			return Color.green;
		case BUnitViewColorEffectType.Agro:
			return Color.red;
		case BUnitViewColorEffectType.Shadow:
			return Color.grey;
		case BUnitViewColorEffectType.PhysicalDOT:
			return Color.yellow;
		case BUnitViewColorEffectType.Rage:
			return Color.red;
		default:
			Debug.LogError("NYI");
			return Color.red;
		}
	}

	/// <summary>
	/// Freeze then PhysicalStun makes the counter 2, and ending one leaves 1, so the animation
	/// stays stopped until both end.
	/// </summary>
	void StunDelta(int delta) {
		if (delta == 0) {
			return;
		}
		totalStunCount += delta;
		if (owner.armature.Animation == null) {
			return; // no armature was built (its art is not shipped): nothing to stop
		}
		if (totalStunCount > 0) {
			owner.armature.Animation.Stop();
		} else {
			owner.armature.Animation.Play();
		}
	}

	public void Start(BUnitViewColorEffectType aliment) {
		if (IsStun(aliment)) {
			StunDelta(1);
		}

		// Stuns are counted even for a dead unit, but it gets no tint and no list entry, so a
		// later End for it only adjusts the counter.
		if (!owner.IsAlive()) {
			return;
		}

		Color color = GetColor(aliment);
		owner.armature.baseColor = color;
		aliments.Add(aliment);
	}

	public void End(BUnitViewColorEffectType aliment) {
		if (IsStun(aliment)) {
			StunDelta(-1);
		}

		if (aliments.Count == 0) {
			return;
		}

		// Remove drops only the first matching entry, so a duplicate ailment keeps its tint until
		// every copy has ended.
		if (!aliments.Remove(aliment)) {
			return;
		}

		if (aliments.Count > 0) {
			owner.armature.baseColor = GetColor(aliments[aliments.Count - 1]);
		} else {
			owner.armature.baseColor = GetBaseColor();
		}
	}

	public void Cure() {
		owner.armature.baseColor = GetBaseColor();
		aliments.Clear();
		// Subtracting the whole count brings it to zero and plays the animation again.
		StunDelta( -totalStunCount);
	}
}

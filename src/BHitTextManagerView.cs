/*
 * Shows floating combat text from a pool of reusable text objects. Each display call gets or
 * creates a timer for the actor and resets it, takes an inactive pooled item, places it above the
 * actor raised by the timer's offset, and then raises the offset so messages in quick succession
 * stack. Update counts each timer down and clears its offset when it expires, so stacking restarts
 * after a quiet spell. The pool and timer list are built in Start, and display calls made before
 * Start are dropped by the null check in GetHitTextTimer.
 */
using UnityEngine;
using System.Collections.Generic;
using Morpheus;

public class BHitTextManagerView : MonoBehaviour {
	private List<BHitTextTimer> hitTextTimers;
	public Transform hitTextPrefab;
	public int poolSize;
	private List<BHitText> pool;
	public Camera hitTextCamera;
	public BGameControllerView gameControllerView;
	
	public void Awake() {
		gameControllerView = FindObjectOfType<BGameControllerView>();
	}
	
	void Start() {
		pool = new List<BHitText>();
		hitTextTimers = new List<BHitTextTimer>();
		ResizePool(poolSize);
	}
	
	void ResizePool(int newSize) {
		poolSize = newSize;
		while (pool.Count < newSize) {
			Transform inst = GameObject.Instantiate(hitTextPrefab);
			inst.SetParent(transform);
			inst.localScale = Vector3.one / 100f;
			BHitText hit = inst.gameObject.GetComponent<BHitText>();
			hit.manager = this;
			pool.Add(hit);
		}
	}

	/// <summary>
	/// An item is free when it is inactive in the hierarchy. If none is free, the pool grows by
	/// exactly one item, which is appended last and returned: ten busy items become eleven and
	/// index 10 is handed out.
	/// </summary>
	BHitText GetPooledItem() {
		foreach (BHitText hitView in pool) {
			if (!hitView.gameObject.activeInHierarchy) {
				return hitView;
			}
		}
		ResizePool(poolSize + 1);
		return pool[pool.Count - 1];
	}
	
	void Update() {
		foreach (BHitTextTimer hit in hitTextTimers) {
			// Only running timers tick. Once a timer drops below zero its stack offset resets, and
			// it stays negative until the next display calls ResetTimer.
			if (hit.countdownTimer > 0f) {
				hit.countdownTimer -= Time.deltaTime;
				if (hit.countdownTimer < 0f) {
					hit.yOffest = 0f;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns -1 when the actor has no timer. RemoveActor relies on this to skip unknown actors.
	/// </summary>
	int GetHitTextTimerIndex(MonoBehaviour actor) {
		for (int i = 0; i < hitTextTimers.Count; i++) {
			if (hitTextTimers[i].actor == actor) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Gets or creates the actor's timer. A new timer starts with a zero offset, so its first
	/// message appears at the base height.
	/// </summary>
	BHitTextTimer GetHitTextTimer(MonoBehaviour actor) {
		if (hitTextTimers == null) {
			return null;
		}
		for (int i = 0; i < hitTextTimers.Count; i++) {
			if (hitTextTimers[i].actor == actor) {
				return hitTextTimers[i];
			}
		}
		BHitTextTimer hitTextTimer = new BHitTextTimer();
		hitTextTimer.actor = actor;
		hitTextTimer.yOffest = 0f;
		hitTextTimer.ResetTimer();
		hitTextTimers.Add(hitTextTimer);
		return hitTextTimer;
	}
	
	/// <summary>
	/// Dropping the timer forgets the actor's stacking state. A later message for the same actor
	/// starts a fresh stack.
	/// </summary>
	public void RemoveActor(BUnitView actor) {
		int index = GetHitTextTimerIndex(actor);
		if (index >= 0) {
			hitTextTimers.RemoveAt(index);
		}
	}
	
	public void DisplaySkill(BUnitView actor, string msg, Color color, Color outlineColor) {		
		BHitTextTimer hitTextTimer = GetHitTextTimer(actor);
		if (hitTextTimer == null) {
			return;
		}
		hitTextTimer.ResetTimer();

		BHitText hitText = GetPooledItem();
		// Skill text is placed from this manager's own position, shifted by the camera's x and the
		// team's offset, not from the actor's transform.
		Vector3 pos = transform.position;
		pos.x += Camera.main.transform.position.x;
		pos += actor.teamView.OffsetPos;
		pos.y += 1f + hitTextTimer.yOffest;
		hitText.Display(pos, msg, color, outlineColor);
		hitTextTimer.IncOffset();
	}
	
	public void DisplaySoulSkill(BUnitView actor, string msg, Color color, Color outlineColor) {		
		BHitTextTimer hitTextTimer = GetHitTextTimer(actor);
		if (hitTextTimer == null) {
			return;
		}
		hitTextTimer.ResetTimer();
		
		BHitText hitText = GetPooledItem();
		Vector3 pos = transform.position;
		pos.x += Camera.main.transform.position.x;
		pos.y += 1f + hitTextTimer.yOffest;
		// Soul skill text sits 2 units above where skill text would be and ignores the team
		// offset.
		pos.y += 2f;
		hitText.Display(pos, msg, color, outlineColor);
		hitTextTimer.IncOffset();
	}

	public void DisplayBuff (MonoBehaviour actor, string msg) {
		DisplayText(actor, msg, Color.green, Color.black);
	}

	public void DisplayDebuff (MonoBehaviour actor, string msg) {
		DisplayText(actor, msg, Color.red, Color.black);
	}
	
	public void DisplayText(MonoBehaviour actor, string msg, Color color, Color outlineColor, float yOffset = 0f, float endScale = 1f) {
		BHitTextTimer hitTextTimer = GetHitTextTimer(actor);
		if (hitTextTimer == null) {
			return;
		}
		hitTextTimer.ResetTimer();
		
		BHitText hitText = GetPooledItem();
		// Generic text follows the actor's transform. DisplayHit instead uses the armature's
		// position and moves 0.5 toward negative z.
		Vector3 pos = actor.transform.position;
		pos.y += 1f + hitTextTimer.yOffest + yOffset;
		hitText.UpdateScale(endScale);
		hitText.Display(pos, msg, color, outlineColor);
		hitTextTimer.IncOffset();
	}

	public void DisplayHit(BUnitView actor, string msg, Color color, Color outlineColor, float yOffset = 0f, float endScale = 1f) {
		BHitTextTimer hitTextTimer = GetHitTextTimer(actor);
		if (hitTextTimer == null) {
			return;
		}
		hitTextTimer.ResetTimer();
		
		BHitText hitText = GetPooledItem();
		Vector3 pos = actor.armature.transform.position;
		pos.y += 1f + hitTextTimer.yOffest + yOffset;
		pos.z -= 0.5f;
		hitText.UpdateScale(endScale);
		hitText.Display(pos, msg, color, outlineColor);
		hitTextTimer.IncOffset();
	}

	public void DisplayAttacked(BUnitView unit, DamageType damageType, int damage, bool isCrit, bool highResistance, bool isBonusDamage) {
		Color color = Color.white;
		Color outlineColor = Color.black;
		
		if (highResistance) {
			color = Color.red;
			outlineColor = Color.white;
		}
		
		// scale with the percentage output relative to their max hp.
		float percent = (float)damage / (float)unit.unitModel.maxHP;
		float scale = 1f + percent;
		
		if (scale > 2f) {
			scale = 2;
		}

		string bonus = isBonusDamage ? "+" : string.Empty;
		// Suffix rules: Physical and Stun get none, TrueDamage gets " True Damage", and other
		// types get their enum name after a space.
		string dmgTypeStr = damageType == DamageType.Physical ? string.Empty : " " + damageType.ToString();
		if (damageType == DamageType.TrueDamage) {
			dmgTypeStr = " True Damage";
		}
		if (damageType == DamageType.Stun) {
			dmgTypeStr = string.Empty;
		}

		float yOffset = unit.unitAsset.bounds.height * 0.5f;

		// Crit takes priority over true damage, and the extra label lines keep their default scale
		// of 1. The non-crit true-damage branch omits the suffix and shows its own label instead.
		if (isCrit) {
			DisplayHit(unit, bonus + damage.ToString("n0") + dmgTypeStr, Color.red, Color.black, yOffset, scale);
			DisplayHit(unit, "CRIT!", Color.red, Color.black, yOffset);
		} else if (damageType == DamageType.TrueDamage) {	
			DisplayHit(unit, bonus + damage.ToString("n0"), Color.cyan, Color.black, yOffset, scale);
			DisplayHit(unit, "TRUE DAMAGE!", Color.cyan, Color.black, yOffset);
		} else {
			DisplayHit(unit, bonus + damage.ToString("n0") + dmgTypeStr, color, outlineColor, yOffset, scale);
		}
		// RESIST is added after any of the branches above, so it stacks as one more line.
		if (highResistance) {
			DisplayHit(unit, "RESIST!", Color.red, Color.white, yOffset);
		}
	}

	public void DisplayHealed(BUnitView unit, float hp) {
		// Zero or negative heals show nothing. The "n0" format rounds to whole numbers with
		// separators, so 12.6 shows as "+13".
		if (hp > 0) {
			DisplayHit(unit, string.Format("+{0:n0}", hp), Color.green, Color.black);
		}
	}

	public void DisplayDodge(BUnitView unit) {
		DisplayHit(unit, "Dodge", Color.white, Color.black);
	}

	public void DisplayCounter(BUnitView unit) {
		DisplayHit(unit, "Counter", Color.white, Color.black);
	}
}

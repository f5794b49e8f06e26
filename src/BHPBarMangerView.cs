/*
 * Draws a floating health bar above each battle unit. BHPBarManagerView creates one bar per unit,
 * links bar and unit both ways, mirrors the bar when the left side is not controlled, and calls
 * Setup before activating it. Each BHPBarView wraps its buff and debuff icons in BHPBarBuff
 * counters in Awake and seeds its HP tween in Start. Every LateUpdate it then follows the unit,
 * shows or hides its content, and scales the bar to the tweened HP. BHPBarBuff counts overlapping
 * effects per icon so an icon hides only when the last effect ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Morpheus;
using TMPro;

public class BHPBarManagerView : MonoBehaviour {
	private BGameControllerView gameController;
	public Transform hpBarPrefab;
	public Transform hpBarContainer;
	/// <summary>
	/// Uniform scale of each bar. The x component is negated when the left side is not controlled,
	/// so 2 becomes an x scale of -2 and the bar is flipped horizontally.
	/// </summary>
	public float scale = 2f;
	public void Awake() {
		gameController = FindObjectOfType<BGameControllerView>();
	}
	
	public void CreateHPBar(BUnitView unit) {
		float xscale = scale;
		if (!gameController.controlLeftSide) {
			xscale *= -1f;
		}
		Transform bar = GameObject.Instantiate(hpBarPrefab);
		// The parent is set before localScale so that the scale applied below is relative to the
		// container.
		bar.parent = hpBarContainer;
		BHPBarView barView = bar.GetComponent<BHPBarView>();
		barView.unit = unit;
		// The unit keeps a back reference so it can reach its own bar.
		unit.hpBar = barView;
		barView.hpBarManager = this;
		barView.gameController = gameController;
		bar.localScale = new Vector3(xscale, scale, 1f);
		barView.name = unit.gameObject.name + "Bar";
		// Setup runs before the bar is activated. Its boss icon swap reaches the buff counters
		// only if Awake has not already wrapped the prefab's images.
		barView.Setup(unit);
		bar.gameObject.SetActive(true);
	}
}

/// <summary>
/// Reference-counted visibility for one buff or debuff icon. hasFixed keeps the icon shown even
/// when the count is zero.
/// </summary>
public class BHPBarBuff {
	public int count;
	public Image icon;
	public bool hasFixed;
	
	public BHPBarBuff(Image icon) {
		this.icon = icon;
		count = 0;
		
	}
	
	public void SetFixed(bool hasFixed) {
		this.hasFixed = hasFixed;
		// Shows the icon when it is fixed or any counted effect remains, and hides it otherwise.
		icon.gameObject.SetActive(hasFixed || count > 0);
	}
	
	public void Inc() {
		count++;
		// Only the step from 0 to 1 shows the icon. After two Inc calls and one Dec, count is 1
		// and the icon stays visible.
		if (count == 1 && icon != null) {
			icon.gameObject.SetActive(true);
		}
	}
	
	public void Dec() {
		count--;
		// Hides the icon only on reaching exactly zero while not fixed.
		if (count == 0 && !hasFixed && icon != null) {
			icon.gameObject.SetActive(false);
		}
	}
}

public class BHPBarView : MonoBehaviour {

	[HideInInspector]
	public BGameControllerView gameController;
	[HideInInspector]
	public BHPBarManagerView hpBarManager;
	public Transform contentContainer;
	public Transform hpBarBg;
	public Transform hpBar;
	public Transform selectedPlayerBg;	
	public Transform selectedEnemyBg;

	public Image imgDefDebuff;
	public Image imgAtkDebuff;
	public Image imgDefBuff;
	public Image imgAtkBuff;

	public Dictionary<CommandBuffType, BHPBarBuff> buffs;
	public Dictionary<CommandBuffType, BHPBarBuff> debuffs;

	private float origHpBarXScale;
	[HideInInspector]
	public BUnitView unit;
	
	private BTweenBar hpTween;

	public TextMeshProUGUI lblLevel;

	/// <summary>
	/// Time buffs share the attack icon, and Health maps to None, which every caller below treats
	/// as "no icon". The dictionaries hold only Attack and Defense keys, so any other type that
	/// reaches their indexer throws KeyNotFoundException.
	/// </summary>
	CommandBuffType ConvertBuffType(CommandBuffType buffType) {
		if (buffType == CommandBuffType.Time) {
			return CommandBuffType.Attack; // convert time buffs to be displayed as attack buffs.
		}
		if (buffType == CommandBuffType.Health) {
			return CommandBuffType.None;
		}
		return buffType;
	}
	
	public void IncBuff(CommandBuffType buffType) {
		buffType = ConvertBuffType(buffType);
		if (buffType == CommandBuffType.None) {
			return;
		}
		buffs[buffType].Inc();
	}
	
	public void DecBuff(CommandBuffType buffType) {
		buffType = ConvertBuffType(buffType);
		if (buffType == CommandBuffType.None) {
			return;
		}
		buffs[buffType].Dec();
	}

	public void SetFixedBuff(CommandBuffType buffType, bool enabled) {
		buffType = ConvertBuffType(buffType);
		if (buffType == CommandBuffType.None) {
			return;
		}
		buffs[buffType].SetFixed(enabled);
	}
	
	public void IncDebuff(CommandBuffType buffType) {
		buffType = ConvertBuffType(buffType);
		if (buffType == CommandBuffType.None) {
			return;
		}
		debuffs[buffType].Inc();
	}
	
	public void DecDebuff(CommandBuffType buffType) {
		buffType = ConvertBuffType(buffType);
		if (buffType == CommandBuffType.None) {
			return;
		}
		debuffs[buffType].Dec();
	}
	
	public void SetFixedDebuff(CommandBuffType buffType, bool enabled) {
		buffType = ConvertBuffType(buffType);
		if (buffType == CommandBuffType.None) {
			return;
		}
		debuffs[buffType].SetFixed(enabled);
	}

	/// <summary>
	/// For the main boss the four icon fields point at the boss HUD's images instead of this bar's
	/// own.
	/// </summary>
	public void Setup(BUnitView unit) {
		this.unit = unit;
		if (unit.unitAsset.IsMainBoss()) {
			BUIBossHUD bossHUD = FindObjectOfType<BUIBossHUD>();
			imgDefDebuff = bossHUD.imgDefDebuff;
			imgAtkDebuff = bossHUD.imgAtkDebuff;
			imgDefBuff = bossHUD.imgDefBuff;
			imgAtkBuff = bossHUD.imgAtkBuff;
		}
	}

	public void Awake() {
		buffs = new Dictionary<CommandBuffType, BHPBarBuff>();
		buffs[CommandBuffType.Attack] = new BHPBarBuff(imgAtkBuff);
		buffs[CommandBuffType.Defense] = new BHPBarBuff(imgDefBuff);
		
		debuffs = new Dictionary<CommandBuffType, BHPBarBuff>();
		debuffs[CommandBuffType.Attack] = new BHPBarBuff(imgAtkDebuff);
		debuffs[CommandBuffType.Defense] = new BHPBarBuff(imgDefDebuff);

		hpTween = new BTweenBar();
		// This is the full-HP width. UpdateHpBar multiplies it by the tweened percent, so 1.5 at
		// 40% gives an x scale of 0.6.
		origHpBarXScale = hpBar.localScale.x;
	}

	public void Start() {
		hpTween.Init(unit.HPPercent);

		if (lblLevel != null) {
			lblLevel.text = unit.UnitLevel.ToString();
		}
	}

	public void UnitKilled() {
		// Drops the displayed fill to zero at once instead of waiting for the tween.
		hpTween.displayPercent = 0f;
	}
	
	public void LateUpdate() {
		// The tween advances only while the unit is active, but position, visibility and scale are
		// still refreshed every frame.
		if (unit.isActiveAndEnabled) {
			hpTween.Update();
		}

		UpdateHpBar();
	}
	
	public void SetVisible(bool visible) {
	}
	
	
	public void UpdateHpBar() {
		BUnitView u = unit;
		// The bar is shown only when the camera is not panning and the unit is alive and idle or
		// hurt. Main bosses and hidden units never show it.
		bool show = !gameController.panning && (unit.state == BUnitState.Idle || unit.state == BUnitState.Hurt) && unit.IsAlive();
		if (unit.unitAsset.IsMainBoss()) {
			show = false;
		}
		if (unit.unitModel.hiddenUnit) {
			show = false;
		}
		if (show) {
			// activeInHierarchy is checked first so SetActive is called only when visibility
			// actually changes.
			if (!contentContainer.gameObject.activeInHierarchy) {
				contentContainer.gameObject.SetActive(true);
			}
		} else {
			if (contentContainer.gameObject.activeInHierarchy) {
				contentContainer.gameObject.SetActive(false);
			}
		}

		Vector3 pos = unit.localTransform.position;	
		// The bar sits one unit-bounds height above the unit's position and 0.1 lower on z.
		pos.y += unit.unitAsset.bounds.height;
		pos.z -= 0.1f;

		transform.position = pos;

		// The target is refreshed every frame, while the width uses the displayed value, which
		// reaches the target through the tween.
		hpTween.targetPercent = u.HPPercent;
		float tweenPercent = hpTween.displayPercent;
		Vector3 hpScale = hpBar.localScale;



			// What counts as "ally" flips with the controlled side, so each highlight tests
			// isPlayer in opposite sense for the two sides.
			if (gameController.controlLeftSide) {
				selectedPlayerBg.gameObject.SetActive(u.IsSelectedAlly && u.isPlayer);
				selectedEnemyBg.gameObject.SetActive(u.IsSelectedByEnemy && !u.isPlayer);
			} else {
				selectedPlayerBg.gameObject.SetActive(u.IsSelectedAlly && !u.isPlayer);
				selectedEnemyBg.gameObject.SetActive(u.IsSelectedByEnemy && u.isPlayer);
			}
		hpScale.x = origHpBarXScale * tweenPercent;
		hpBar.localScale = hpScale;
	}
}

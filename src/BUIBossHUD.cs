/*
 * Drives the boss health display by splitting the boss's hp into brackets of hpBracket. The slider
 * shows smoothed progress through the current bracket, colored by BHPColorTween. A counter shows
 * the brackets left and triggers HeartBreak when one is lost. Update does nothing until Setup
 * assigns the boss.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class BHPColorTweenItem
{
	public float hp;
	public Color color;
}

[System.Serializable]
public class BHPColorTween
{
	public bool tweenColors = true;
	public System.Collections.Generic.List<BHPColorTweenItem> tweens;

	public Color GetColor(float hp)
	{
		// Searches from the last entry down, so entries must be sorted by ascending hp. Between
		// two entries the color is lerped: thresholds 0.5 and 1.0 at hp 0.75 give the midpoint.
		// Below every threshold the result is cyan.
		for (int i = tweens.Count-1; i >= 0; --i)
		{
			var tween = tweens[i];
			if (hp >= tween.hp)
			{
				if (!tweenColors || i >= tweens.Count-1)
				{
					return tween.color;
				}
				else
				{
					var next = tweens[i+1];
					float hpDiff = next.hp - tween.hp;
					float hpRange = (hp - tween.hp);
					float percentage = (hpRange / hpDiff);
					return Color.Lerp(tween.color, next.color, percentage);
				}
			}
		}

		return Color.cyan;
	}
}

public class BUIBossHUD : MonoBehaviour
{
	Animator hudAnimator;
	BGameControllerView gc;

	public int hpBracket = 200;

	public Slider sldHPBar;

	public TextMeshProUGUI lblHp;
	public TextMeshProUGUI lblHpCount;
	public TextMeshProUGUI lblPrevHpCount;

	public BHPColorTween colorTween;

	public Image imgDefDebuff;
	public Image imgAtkDebuff;

	public Image imgDefBuff;
	public Image imgAtkBuff;

	public Image imgBossIcon;

	public float hpSmoothTime = 1.0f;

	BUnitView boss;

	public int hpBarCount;
	public Image imgHpBar;
	float displayedHP;
	float hpVel;

	public void Awake() 
	{
		hudAnimator = GetComponent<Animator>();
		gc = FindObjectOfType<BGameControllerView>();
	}

	public void Setup() 
	{
		boss = gc.GetBoss();

		imgBossIcon.sprite = boss.unitAsset.smallIcon;

		hpBarCount = GetBracketCount();
		lblHpCount.text = hpBarCount.ToString();
		displayedHP = 1.0f;
	}

	int GetBracketCount()
	{
		// Counts brackets that hold any hp, and an exact multiple does not start a new bracket.
		// With a bracket of 200, hp 450 gives 3, hp 400 gives 2 and hp 0 gives 0.
		int count = boss.hp/hpBracket;
		if (boss.hp % hpBracket == 0)
			count--;
		return count+1;
	}

	public void Update() 
	{

		if (boss == null)
		{
			return;
		}

		if (boss.hp % hpBracket == 0 && boss.hp > 0)
		{
			lblHp.text = hpBracket.ToString("N0") + "/" + hpBracket.ToString("N0");
		}
		else
		{
			lblHp.text =  (boss.hp%hpBracket).ToString("N0") + "/" + hpBracket.ToString("N0");
		}

		// Subtracting 1 makes a full bracket read near 1 rather than 0: hp 400 gives 0.995 and hp
		// 450 gives 0.245.
		float percentage = ((boss.hp-1) % hpBracket) / (float)hpBracket;
		displayedHP = Mathf.SmoothDamp(displayedHP, percentage, ref hpVel, hpSmoothTime);
		imgHpBar.color = colorTween.GetColor(displayedHP);

		sldHPBar.value = displayedHP;

		int bracketCount = GetBracketCount();
		
		if (bracketCount != hpBarCount && hpBarCount > 0) // skip animation at start of fight
		{
			if (bracketCount < 1)
				bracketCount = 1;
			lblPrevHpCount.text = hpBarCount.ToString();
			lblHpCount.text = bracketCount.ToString();
			hpBarCount = GetBracketCount();
			hudAnimator.SetTrigger("HeartBreak");
		}
	}

}

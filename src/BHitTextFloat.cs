/*
 * Shows one pooled floating combat number. Display takes its colors and label choice from a theme,
 * works out how tall the text block is, places it using a per-actor running vertical offset, and
 * starts a float animation. OnFloatUpComplete deactivates the object, and the manager's pool then
 * treats it as free for reuse.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BHitTextFloat : MonoBehaviour {
	public TextMeshProUGUI lblCrit;
	public TextMeshProUGUI lblSmallNumber;
	public TextMeshProUGUI lblDamageType;
	public TextMeshProUGUI lblMainDamageNumber;
	public TextMeshProUGUI lblResist;

	[HideInInspector]public BHitTextFloatManagerView manager;
	public Animator animator;

	public float height;
	public float offsetHeight;

	/// <summary>
	/// These heights are world units summed into height. A crit adds critHeight to a main number, a
	/// damage-type line adds damageHeight, and resist text adds resistHeight on top of that.
	/// </summary>
	const float critHeight = 0.67f;
		const float mainHeight = 0.778f;
		const float smallHeight = 0.58f;
		const float damageHeight= 0.33f;
		const float resistHeight = 0.399f;


	public float baseOffsetHeight = 0.514f;
	public float damageTypeOffsetHeight = 0.327f;
	public float resistOffsetHeight = 0.386f;



	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnFloatUpComplete()
	{
		this.gameObject.SetActive(false);
	}

	public void Display(BHitTextFloatTimer hitTextTimer, HitTextFloatType type, Vector3 pos, string msg, DamageType damageType, bool isCrit, bool isResist, bool isSub, BFloatingHitTextTheme theme)
	{
		height = isSub ? smallHeight : mainHeight;
		if(isCrit && !isSub)
		{
			height += critHeight;
		}

		offsetHeight = baseOffsetHeight;

		this.gameObject.SetActive(true);

		lblSmallNumber.color = theme.numberColor;
		lblMainDamageNumber.color = theme.numberColor;
		lblDamageType.color = theme.damageTypeColor;
		// Only one of the two number labels is visible, chosen by the theme, and both get the same
		// text.
		lblSmallNumber.gameObject.SetActive(theme.showLargeNumber == false);
		lblMainDamageNumber.gameObject.SetActive(theme.showLargeNumber);

		lblSmallNumber.text = msg;
		lblMainDamageNumber.text = msg;

		//hide the resist text by default
		lblResist.gameObject.SetActive(false);

		// None, Stun and unresisted Physical hits show no damage-type line and add no height.
		if(damageType == DamageType.None ||
			(damageType == DamageType.Physical && !isResist) || 
			(damageType == DamageType.Stun))
		{
			lblDamageType.text = string.Empty;
		}
		else
		{
			if(isResist == false)
			{
				lblDamageType.text = DamageTypeUtil.DamageTypeToString(damageType);
			}
			else
			{
				lblDamageType.text = DamageTypeUtil.CombatFormat(damageType);
			}
			
			height += damageHeight;

			offsetHeight += damageTypeOffsetHeight;

			//move number down to make room for the resist text
			if(isResist)
			{
				offsetHeight += resistOffsetHeight;

				height += resistHeight;
			}

			lblResist.gameObject.SetActive(isResist);
		}

		// The offset drops by height minus offsetHeight before placing and by offsetHeight
		// afterwards, so each call lowers it by height in total. Example: a plain main number from
		// offset 0 gives height 0.778 and offsetHeight 0.514. It is placed 0.264 below pos and
		// leaves the offset at -0.778 for the next text.
		hitTextTimer.yOffest -= (height - offsetHeight);

		pos.y += hitTextTimer.yOffest;

		transform.position = pos;

		if(isCrit && !isSub)
		{
			animator.SetTrigger("ShowCrit");
		}
		else
		{
			animator.SetTrigger("ShowFloat");
		}

		hitTextTimer.yOffest -= offsetHeight;
	}
}

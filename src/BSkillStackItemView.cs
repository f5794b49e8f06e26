/*
 * Works like BSkillStackItemUI but reads from a BSkillStackViewData. DisplaySkill shows the
 * owner's unit icon, the skill icon and name, and the activation time in the unit label. Move and
 * Update slide and scale the RectTransform over about a third of a second and can destroy it on
 * arrival.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BSkillStackItemView : MonoBehaviour
{
	public BSkillStackViewData skillData;

	public Image imgUnitIcon;
	public Image imgSkillIcon;

	public TextMeshProUGUI lblUnitName;
	public TextMeshProUGUI lblSkillName;

	// Movement
	private Vector2 moveFrom;
	private Vector2 moveTo;

	private bool moving;
	private float moveTimer;

	private Vector3 startScale;
	private Vector3 endScale;

	private bool destoryOnMoveEnd;

	public bool IsEqual( BSkillStackItemView rhs )
	{
		// Delegates to BSkillStackViewData.IsEqual, so entries whose activation times differ by
		// less than 5 still count as the same.
		return skillData.IsEqual( rhs.skillData );
	}

	public void Move( Vector2 moveTo, float startScale = 1.0f, float endScale = 1.0f, bool destoryOnMoveEnd = false )
	{
		moving = true;
		RectTransform rt = transform as RectTransform;
		this.moveFrom = rt.anchoredPosition;
		this.moveTo = moveTo;
		this.moveTimer = 0.0f;
		this.destoryOnMoveEnd = destoryOnMoveEnd;
		this.startScale = new Vector3(startScale, startScale, 1.0f);
		this.endScale = new Vector3( endScale, endScale, 1.0f );
	}

	public void Update()
	{
		if (moving)
		{
			moveTimer += Time.deltaTime * 3.0f;
			if (moveTimer >= 1.0f)
			{
				moveTimer = 1.0f;
				moving = false;

				if (destoryOnMoveEnd)
				{
					Destroy(gameObject);
				}
			}

			RectTransform rt = transform as RectTransform;
			rt.localScale = Vector3.Lerp(startScale, endScale, moveTimer);
			rt.anchoredPosition = Vector2.Lerp(moveFrom, moveTo, moveTimer);
		}
	}

	public void DisplaySkill( BSkillStackViewData skillData )
	{
		this.skillData = skillData;
		UnitAsset unitAsset = skillData.skill.owner.unitAsset;
		SkillAsset skillAsset = skillData.skill.skillAsset;

		imgUnitIcon.sprite = unitAsset.icon;
		imgSkillIcon.sprite = skillAsset.icon;
		lblUnitName.text = skillData.activateTime.ToString();
		lblSkillName.text = skillAsset.SkillName;

		// Hides the skill icon object when the asset has no sprite, so no empty image shows.
		imgSkillIcon.gameObject.SetActive(skillAsset.icon != null);
	}

}

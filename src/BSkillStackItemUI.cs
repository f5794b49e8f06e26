/*
 * Displays and animates one entry in the combat skill stack. DisplaySkill fills the icons and
 * labels from a skill and its application. Move starts a tween that Update advances each frame,
 * lerping anchored position and scale together and optionally destroying the object when it
 * arrives. BSkillStackUI uses IsEqual to decide which entries to keep.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BSkillStackItemUI : MonoBehaviour
{
	public BApplySkillModel applySkill;
	public BSkillModel skill;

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

	/// <summary>
	/// Two items match when their applySkill models match; the skill field is not compared.
	/// </summary>
	public bool IsEqual( BSkillStackItemUI rhs )
	{
		return applySkill.IsEqual(rhs.applySkill);
	}

	public void Move( Vector2 moveTo, float startScale = 1.0f, float endScale = 1.0f, bool destoryOnMoveEnd = false )
	{
		// The tween always starts from the current anchored position, so calling Move mid-flight
		// redirects the item instead of making it jump.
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
			// The factor of 3 makes a full tween last about a third of a second at any frame rate.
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

	public void DisplaySkill( BApplySkillModel applySkill, BSkillModel skill )
	{
		this.applySkill = applySkill;
		this.skill = skill;

		imgUnitIcon.sprite = skill.owner.unitAsset.icon;
		// Falls back to the skill icon when the owner's unit asset has no icon.
		if (imgUnitIcon.sprite == null)
			imgUnitIcon.sprite = skill.skillAsset.icon;

		imgSkillIcon.sprite = skill.skillAsset.icon;

		string nameStr = skill.owner.skillStackName;
		lblUnitName.text = nameStr;

		lblSkillName.text = skill.skillAsset.SkillName;
		lblSkillName.color = (skill.skillAsset.skillType == SkillType.Soul) ? Color.yellow : Color.white;

		imgSkillIcon.gameObject.SetActive(skill.skillAsset.icon != null);
	}

}

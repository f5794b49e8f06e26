using UnityEngine;

public class ScrollTomb : MonoBehaviour, AnimationReciever {
	public UnityEngine.UI.Text scrollClassTxt;
	public UnityEngine.UI.Text scrollNameTxt;
	public UnityEngine.UI.Image	scrollImg;
	
	// event type & handler
	public delegate void OnAnimStateExitEventHandler();
	public event OnAnimStateExitEventHandler OnAnimStateExitEvent;

	private Animator	animator; 

	private SkillCode 		skillCode;
	private SkillScrollType skillType;

	void Awake() {
		animator = GetComponent<Animator>();
	}

	// RESET
	public void Reset () { animator.SetTrigger("Reset"); }

	// OPEN
	public void Open () { animator.SetTrigger("Open");	}

	// SET SCROLL
	public void SetScroll( SkillCode skillCode, SkillScrollType skillType ) {

		this.skillCode 		= skillCode;
		this.skillType 		= skillType;

		//get unit that has the skills
		UnitAsset unit = DataAsset.Instance.def.GetUnitWithSkill (skillCode);
		//set skill text and other scroll attribute settings
		SkillAsset skill = unit.GetSkill (skillCode);

		if (skillType == SkillScrollType.Ancient) {
			scrollNameTxt.text = SkillScrollTypeParser.ToString (skillType);
		} else {
			scrollNameTxt.text = string.Empty;
		}
		scrollNameTxt.text += skill.SkillName;
		scrollClassTxt.text = Localization.Instance.GetFormatedText("ScrollTomb.HeroSkill", "HeroName", HeroTypeR.GetString(unit.unitCode));		
		if (skill.icon != null) {
			scrollImg.sprite = skill.icon;
		}
	}

	// GET SCROLL
	public SkillCode GetScroll () {
		return skillCode;
	}

	// GET SCROLL TYPE
	public SkillScrollType GetScrollType () {
		return skillType;
	}

	// ON ANIM STATE ENTER
	public void OnAnimStateEnter (Animator animator, AnimatorStateInfo stateInfo) {
		// don't have anything to do
	}

	// ON ANIM STATE EXIT
	public void OnAnimStateExit (Animator animator, AnimatorStateInfo stateInfo) {
		if (OnAnimStateExitEvent != null) OnAnimStateExitEvent();
	}
}

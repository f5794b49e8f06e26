/*
 * Tutorial animator step that finds the crafting recipe button whose icon sprite name contains the
 * chosen weapon code. It disables the other buttons and waits for a click on that button before
 * advancing. OnStateEnter does the search and hooks OnClick. OnClick unhooks itself, fires the
 * next-state trigger and clears the stored button, so a later entry searches again.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ACSelectWeaponToCraftBehaviour : StateMachineBehaviour {
	
	public string btnName = "RecipePane(Clone)";
	public int imageIndex = 1;
	public WeaponCode weaponCode;
	private Button selectedButton = null;
	public Vector2 size;
	private Animator thisAnimator;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

		thisAnimator = animator;
		// A button kept from an earlier entry has not been clicked yet and still has its listener,
		// so no new search is made.
		if (selectedButton != null)
			return;

		Button[] buttonGameObjects = GameObject.FindObjectsOfType(typeof(Button)) as Button[];
		System.Array.Reverse(buttonGameObjects, 0, buttonGameObjects.Length);
		
		// Both sides are lower-cased, so the match ignores case: a code that prints as Sword would
		// match a sprite named icon_sword.
		string weaponText = weaponCode.ToString().ToLower();
		
		BDisabledButtonGroup disabledButtonGroup = new BDisabledButtonGroup();
		disabledButtonGroup.DisabledAll();

		foreach (Button buttonGameObject in buttonGameObjects)
		{
			if (buttonGameObject.name == btnName)
			{
				Image[] images = buttonGameObject.gameObject.GetComponentsInChildren<Image>();
				// Buttons with too few Image components to have one at imageIndex are passed over;
				// the default index 1 needs at least two.
				if (images.Length <= imageIndex)
					continue;

				Image btnImage = images[imageIndex];
				if (btnImage.sprite == null)
					continue;

				if (btnImage.sprite.name.ToLower().Contains(weaponText))
				{
					
					selectedButton = buttonGameObject;
					selectedButton.interactable = true;
					selectedButton.onClick.AddListener(OnClick);
					break;
				}
			}
		}
	}
	
	void OnClick() {
		selectedButton.onClick.RemoveListener(OnClick);
		thisAnimator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		selectedButton = null;
	}	

}

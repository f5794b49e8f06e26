/*
 * Runs a two-icon dialog panel through start, swap and end animations driven by its Animator. Show
 * starts the panel, swaps text in place when the icons are unchanged, or fires a swap animation
 * when they differ. OnSwapImages refreshes the content, and OnStartComplete and OnSwapComplete
 * clear inTransition. OnEndComplete resets and hides the panel. Next and BuyNowClicked arm
 * closeCountdown, which FixedUpdate counts down to trigger the end animation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BSharedDialogPanel : MonoBehaviour
{
	BDialogIcon leftIcon = BDialogIcon.None;
	BDialogIcon rightIcon = BDialogIcon.None;
	string text = string.Empty;
	string nextText = string.Empty;

	public Animator animator;
	public RectTransform panel;
	public Image imgIconLeft;
	public Image imgIconRight;
	public TextMeshProUGUI lblText;
	public TextMeshProUGUI lblNextMsg;
	public Button btnUseGems;
	
	/// <summary>
	/// True from the first Show until the end animation is triggered, and decides between the start
	/// and swap paths.
	/// </summary>
	bool displayed = false;
	public int closeCountdown;
	float displayedDuration;
	public bool inTransition;

	public Button btnNext;

	public void Awake()
	{
		imgIconLeft.gameObject.SetActive(false);
		imgIconRight.gameObject.SetActive(false);

		this.gameObject.SetActive(false);
	}

	Sprite GetSprite(BDialogIcon icon)
	{
		var playerProfile = Secure.PlayerProfile.Instance;
		DataDefAsset assets = playerProfile.data.def;
		// None maps to null, which RefreshDialog uses to hide that icon.
		if(icon == BDialogIcon.None)
		{
			return null;
		}

		return assets.GetGlobalAssets().GetDialogIconSprite(icon);
	}

	public void Show(BDialogIcon leftIocn, BDialogIcon rightIcon, string text, string nextText)
	{
		this.inTransition = true;

		btnNext.gameObject.SetActive(true);
		Debug.Log("Show dialog. displayed:" + displayed);
		this.gameObject.SetActive(true);

		bool iconChanged = false;
		if(this.leftIcon != leftIocn)
		{
			iconChanged = true;
			this.leftIcon = leftIocn;
		}

		if(this.rightIcon != rightIcon)
		{
			iconChanged = true;
			this.rightIcon = rightIcon;
		}

		this.text = text;
		this.nextText = nextText;

		displayedDuration = 0;



		if(displayed)
		{
			// New content arriving while the panel is displayed cancels any pending close.
			closeCountdown = 0;

			Debug.Log("Show dialog 2. iconChanged" + iconChanged);
			if(iconChanged)
			{
				// The new icons and text are not applied here but later, through OnSwapImages.
				animator.SetTrigger("TriggerTutorialSwap");
				animator.SetInteger("TestInt", 2);
			}
			else
			{
				inTransition = false;
				//icons are fine, but text changed. swap text only
				lblText.text = text;
				lblNextMsg.text = nextText;
				RefreshDialog();
			}
		}
		else
		{
			displayed = true;

			RefreshDialog();
			animator.SetTrigger("TriggerTutorialStart");
			animator.SetInteger("TestInt", 1);
		}
	}

	public void Next()
	{
		closeCountdown = 3;
	}

	public void BuyNowClicked()
	{
		closeCountdown = 1;
		displayedDuration = 100f;
		btnUseGems.gameObject.SetActive(false);
	}

	public void FixedUpdate()
	{
		displayedDuration += Time.fixedDeltaTime;

		// Counting starts only after more than one second since the last Show. Next's value of 3
		// then closes the panel after three fixed steps, while BuyNowClicked's 100-second duration
		// and value of 1 close it on the next step.
		if(displayedDuration > 1.0f && closeCountdown > 0)
		{
			closeCountdown--;
			if(closeCountdown == 0)
			{
				btnNext.gameObject.SetActive(false);

				Debug.Log("FixedUpdate::End");
				inTransition = true;
				animator.SetTrigger("TriggerTutorialEnd");
				animator.SetInteger("TestInt", 3);
				displayed = false;
			}
		}
	}

	/// <summary>
	/// Update text
	/// </summary>
	void RefreshDialog()
	{
		lblText.text = text;
		lblNextMsg.text = nextText;

		imgIconLeft.sprite = GetSprite(leftIcon);
		imgIconRight.sprite = GetSprite(rightIcon);

		imgIconLeft.gameObject.SetActive(imgIconLeft.sprite != null);
		imgIconRight.gameObject.SetActive(imgIconRight.sprite != null);
	}

	public void OnSwapImages()
	{
		RefreshDialog();
	}

	public void OnStartComplete()
	{
		this.inTransition = false;
	}

	public void OnSwapComplete()
	{
		inTransition = false;
	}

	public void OnEndComplete()
	{
		Debug.Log("END");

		// With the stored icons cleared to None, the next Show counts an icon as changed only if
		// it differs from None.
		leftIcon = BDialogIcon.None;
		rightIcon = BDialogIcon.None;
		text = string.Empty;
		nextText = string.Empty;
		inTransition = false;

		imgIconLeft.gameObject.SetActive(false);
		imgIconRight.gameObject.SetActive(false);

		this.gameObject.SetActive(false);
	}
}

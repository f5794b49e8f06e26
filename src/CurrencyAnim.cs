using UnityEngine;
using TMPro;

/// <summary>
/// The "+100" / "-100" that rises from a CurrencyPane when a balance changes. It ends after
/// animationTime; the pane then removes it.
/// </summary>
public class CurrencyAnim : MonoBehaviour
{
	public delegate void AnimationEndEventHandler(CurrencyAnim ca);
	public event AnimationEndEventHandler AnimationEndEvent;

	public TextMeshProUGUI valueTxt;
	public float animationTime = 1f;

	float timer;

	void Update()
	{
		timer += Time.deltaTime;
		if (timer >= animationTime && AnimationEndEvent != null)
		{
			AnimationEndEvent(this);
		}
	}
}

/*
 * Holds the click sound type and volume for a Button. Awake, OnDestroy and OnButtonClick have
 * empty bodies, so they do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonAudio : MonoBehaviour
{
	private Button button;
	public AudioEffectType clickAudio = AudioEffectType.UI_CLICK1;
	public float clickVolume = 1f;

	public void Awake ()
	{
	}

	public void OnDestroy ()
	{
	}

	public void OnButtonClick ()
    {
	}
}

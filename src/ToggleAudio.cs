/*
 * Holds the sound type and volume for a Toggle. Awake, OnDestroy and OnValueChanged have empty
 * bodies, so they do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ToggleAudio : MonoBehaviour
{
    private Toggle toggle;
    public AudioEffectType clickAudio = AudioEffectType.UI_CLICK3;
    public float clickVolume = 1f;

    public void Awake()
    {
    }

    public void OnDestroy()
    {
    }

    public void OnValueChanged(bool isOn)
    {
    }
}

/*
 * Mirrors the sibling Button's interactable flag onto every StateColor in this object's children,
 * switching each one on while the button is not interactable. OnEnable applies the state once, and
 * Update applies it again only when the flag changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonInteractableStateHandler : MonoBehaviour
{
    private bool wasInteractable = false;

    private Button button;

    void OnEnable()
    {
        button = GetComponent<Button>();

        wasInteractable = button.interactable;

        StateColor[] stateColors = GetComponentsInChildren<StateColor>();

        for (int i = 0; i < stateColors.Length; i++)
        {
            stateColors[i].SetOn(!button.interactable);
        }
    }

    public void Update()
    {
        // Comparing against the cached flag means the child search runs only on a change, not
        // every frame.
        if(wasInteractable != button.interactable)
        {
            wasInteractable = button.interactable;
            StateColor[] stateColors = GetComponentsInChildren<StateColor>();

            for (int i = 0; i < stateColors.Length; i++)
            {
                stateColors[i].SetOn(!button.interactable);
            }

        }
    }
}

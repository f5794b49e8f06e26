/*
 * Puts the screen into a guided state in which only buttons with given names can be used, until
 * each of them has been clicked once. Init disables every other active, interactable button and
 * attaches a click handler to the allowed ones. Each click unhooks that button; the last one turns
 * the disabled buttons back on and destroys this controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BDisabledButtonsController : MonoBehaviour
{
    private List<Button> disabledButtons;
    private List<Button> enabledButtons;
    /// <summary>
    /// Keeps each handler delegate so RemoveListener can be given the same instance that was added.
    /// </summary>
    private Dictionary<Button, UnityAction> onClickActions;

    public void Init(List<string> enabledButtonNames)
    {
        var buttons = FindObjectsOfType<Button>();
        enabledButtons = new List<Button>();
        disabledButtons = new List<Button>();
        onClickActions = new Dictionary<Button, UnityAction>();
        foreach (var button in buttons)
        {
            // Buttons that are already inactive or non-interactable are left alone, so they are
            // not switched on again at the end.
            if (button.gameObject.activeInHierarchy && button.interactable)
            {
                // A per-iteration copy gives each lambda its own button.
                var tmpBtn = button;
                // Several buttons sharing an allowed name are all enabled, and each of them must
                // be clicked before the others are restored.
                if (enabledButtonNames.Contains(button.name))
                {
                    enabledButtons.Add(button);
                    UnityAction onClicked = () => OnClick(tmpBtn);
                    onClickActions[tmpBtn] = onClicked;
                    button.onClick.AddListener(onClicked);
                }
                else
                {
                    disabledButtons.Add(button);
                    button.interactable = false;
                }
            }
        }
    }

    public void OnClick(Button btn)
    {
        // After the last allowed click, enabledButtons is null, so further clicks only log.
        if (enabledButtons == null || !enabledButtons.Contains(btn))
        {
            Debug.LogError("Clicked removed");
            return;
        }
        btn.onClick.RemoveListener(onClickActions[btn]);
        enabledButtons.Remove(btn);
        if (enabledButtons.Count > 0)
        {
            return;
        }
        foreach (var disabledButton in disabledButtons)
        {
            disabledButton.interactable = true;
        }
        enabledButtons = null;
        disabledButtons = null;
        Destroy(gameObject);
    }

}

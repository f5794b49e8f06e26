/*
 * Blocks input by turning off interactable on the scene's buttons and toggles, keeping at most one
 * named control usable, and records each control it switched off. Successive calls add to the same
 * lists. EnableAll turns every recorded control back on and clears the lists, restoring everything
 * disabled since the previous EnableAll.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BDisabledButtonGroup
{
    public List<Button> disabledButtons;
    public List<Toggle> disabledToggles;

    public BDisabledButtonGroup() {
        disabledButtons = new List<Button>();
        disabledToggles = new List<Toggle>();
    }

    public void DisabledAll()
    {
        // A null name matches no control, so every interactable toggle and button is disabled.
        DisableToggles(null);
        DisableButtons(null, 0);
        DisableBarrackPanes();
    }

    public Button DisableAllExceptForButton(string enableName, int buttonIndex, bool reverseButtonOrder = false)
    {
        DisableToggles(null);
        DisableBarrackPanes();
        return DisableButtons(enableName, buttonIndex, reverseButtonOrder);
    }

    public Button DisableAllExceptForButtonEx(string enableName, int buttonIndex, List<string> ignoreButtons, bool reverseButtonOrder = false)
    {
        DisableToggles(null);
        DisableBarrackPanes();
        return DisableButtons(enableName, buttonIndex, reverseButtonOrder, ignoreButtons);
    }

    public Toggle DisableAllExceptForToggle(string enableName, int buttonIndex, List<string> ignoreButtons, bool reverseButtonOrder = false)
    {
        DisableBarrackPanes();
        DisableButtons(null, 0);
        return DisableToggles(enableName);
    }

    /// <summary>
    /// Buttons sharing enableName are counted in search order, which reverseButtonOrder flips, and
    /// only the one at buttonIndex is kept; with three same-named buttons and index 1, the second
    /// stays usable and the other two are disabled. Buttons that are already non-interactable are
    /// not recorded, so EnableAll leaves them off, and buttons named in ignoreButtons are left as
    /// they are. Returns null when no button matches.
    /// </summary>
    public Button DisableButtons(string enableName, int buttonIndex, bool reverseButtonOrder = false, List<string> ignoreButtons = null)
    {
        Button keepEnabledButton = null;
        Button[] buttons = Object.FindObjectsOfType<Button>();
        if (reverseButtonOrder) {
            System.Array.Reverse(buttons);
        }

        int currentIndex = 0;
        foreach (Button b in buttons) {
            if (b.name == enableName) {
                if (currentIndex == buttonIndex) {
                    keepEnabledButton = b;
                    currentIndex++;
                    continue;
                }
                else {
                    currentIndex++;
                }
            }
            if (b.interactable) {
                if ((ignoreButtons != null) && (ignoreButtons.Contains(b.name))) {
                    continue;
                }
                b.interactable = false;
                disabledButtons.Add(b);
            }
        }
        return keepEnabledButton;
    }

    public Toggle DisableToggles(string enableName)
    {
        Toggle keepEnabledToggle = null;
        Toggle[] toggles = Object.FindObjectsOfType<Toggle>();
        foreach (Toggle tog in toggles) {
            // Unlike buttons, every toggle with the name stays usable, and the last one found is
            // returned.
            if (tog.name == enableName) {
                keepEnabledToggle = tog;
            }
            else if (tog.interactable) {
                tog.interactable = false;
                disabledToggles.Add(tog);
            }
        }
        return keepEnabledToggle;
    }

    public void EnableToggles()
    {
        // Re-enables recorded toggles but keeps them in the list, so EnableAll visits them again.
        foreach (Toggle tog in disabledToggles) {
            tog.interactable = true;
        }
    }

    public void DisableBarrackPanes()
    {
    }

    public void EnableAll()
    {

        if (disabledButtons == null) {
            return;
        }

        foreach (Button b in disabledButtons) {
            //Sometimes the button has been destroyed because it was on the scene that is transitioning away, so check if it's destroyed first
            if (!b.IsDestroyed()) {
                b.interactable = true;
            }
        }
        foreach (Toggle tog in disabledToggles) {
			if (!tog.IsDestroyed()) {
				tog.interactable = true;
			}
		}
        // Clearing lets the next disable pass start from an empty record.
        disabledButtons.Clear();
        disabledToggles.Clear();
    }
}

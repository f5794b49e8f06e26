/*
 * Sets a toggle's text color to active or inactive when its state changes, and applies the
 * starting state in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ToggleTextColorChanger : MonoBehaviour{
	public Text text;
	public TextMeshProUGUI strokeText;

	private Toggle tabBtn;

	public Color activeColor = new Color(1f, 0.855f, 0.224f);
	public Color inActiveColor = new Color(0.6f, 0.6f, 0.6f);

	void Awake () {
		tabBtn = GetComponent<Toggle>();
        tabBtn.onValueChanged.AddListener(TabToggled);
		
        TabToggled (tabBtn.isOn);
	}

	void TabToggled (bool isOn){
		if (isOn) {
			// The legacy Text is used when it is assigned. strokeText is used only when text is
			// null.
			if (text == null)
				strokeText.color = activeColor;
			else
				text.color = activeColor;
		} else {
			if(text == null)
				strokeText.color = inActiveColor;
			else
				text.color = inActiveColor;
		}
	}

    /// <summary>
    /// The listener is removed so the Toggle does not keep calling a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        tabBtn.onValueChanged.RemoveListener(TabToggled);
    }
}

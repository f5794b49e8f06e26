/*
 * Colors a tab toggle's image and optional label, and moves the image by yOffset, whenever the
 * toggle's state changes. The on and off positions are derived once in Awake from the image's
 * starting position.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// With this attribute, Awake also runs in the editor, so the listener and the positions are set up
/// outside Play mode as well.
/// </summary>
[ExecuteInEditMode]
public class ToggleImageChanger : MonoBehaviour {
	public Color activeColor;
	public Color inActiveColor;

	public Image image;
	public Text label;

	private Toggle tabBtn;

    public int yOffset = -3;

    private Vector2 orgPos;
    private Vector2 activePos;

    void Awake()
    {
        tabBtn = GetComponent<Toggle>();
        tabBtn.onValueChanged.AddListener(TabToggled);
        
        // Both positions start at the current anchored position. The one for the other state is
        // then shifted from it.
        orgPos = new Vector2(image.rectTransform.anchoredPosition.x, image.rectTransform.anchoredPosition.y);
        activePos = new Vector2(image.rectTransform.anchoredPosition.x, image.rectTransform.anchoredPosition.y);

        // For example, with yOffset -3 and a starting y of 10: if the toggle starts on, orgPos.y
        // becomes 13; if it starts off, activePos.y becomes 7.
        if (tabBtn.isOn)
        {
            orgPos.y -= yOffset;
        }else
        {
            activePos.y += yOffset;
        }

        // The current state is applied immediately so the visuals match before any change happens.
        TabToggled(tabBtn.isOn);
    }

	void TabToggled (bool isOn){
        if (image == null)
            return;
		if (isOn) {
			image.color = activeColor;
            image.rectTransform.anchoredPosition = activePos;  

            if (label != null)
                label.color = activeColor;

        } else {
			image.color = inActiveColor;
            image.rectTransform.anchoredPosition = orgPos;

            if (label != null)
                label.color = inActiveColor;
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

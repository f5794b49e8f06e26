/*
 * Serializable group of one dialog panel's scene references, filled in through the inspector as a
 * field of another component. Show hides the optional gem button, sets the optional icon, writes
 * both labels and activates the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class BBasicDialogPanelLayout {
    public RectTransform panel;
    public Image        imgIcon;
    public TextMeshProUGUI lblText;
    public TextMeshProUGUI lblNextMsg;
    public Button        btnUseGems;

    public DialogLocation location;

    public void Show(Sprite iconSprite, string text, string buttonMsg) {
        if(btnUseGems!=null)
            btnUseGems.gameObject.SetActive(false);

        if(imgIcon!=null)
            imgIcon.sprite=iconSprite;

        lblText.text=text;
        lblNextMsg.text=buttonMsg;
        panel.gameObject.SetActive(true);
    }
}

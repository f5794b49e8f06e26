/*
 * Switches a UI element's colour, and optionally its material, between an on state set in the
 * inspector and an off state captured from the element itself. The off values are recorded lazily
 * on the first SetOn call, so whatever the Image, RawImage, Text or TextMeshProUGUI shows at that
 * moment becomes the state to return to.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;


public class StateColor : MonoBehaviour 
{
    public Color colorOn = Color.white;
    public Material materialOn;
    private Material materialOff;

    private bool init = false;

    Color colorOff = Color.white;

	/// <summary>
	/// When several supported components sit on the object, later checks overwrite colorOff; for
	/// example, a TextMeshProUGUI's colour wins over an Image's.
	/// </summary>
	void Init () 
	{
        init = true;

        Image img = this.gameObject.GetComponent<Image>();
        if (img)
        {
            colorOff = img.color;
            materialOff = img.material;
        }

        RawImage rImg = this.gameObject.GetComponent<RawImage>();
        if (rImg)
        {
            colorOff = rImg.color;
            materialOff = rImg.material;
        }

        Text txt = this.gameObject.GetComponent<Text>();
        if (txt)
        {
            colorOff = txt.color;
        }

        TextMeshProUGUI tmpTxt = this.gameObject.GetComponent<TextMeshProUGUI>();
        if (tmpTxt)
        {
            colorOff = tmpTxt.color;
        }
	}
	
    public void SetOn(bool isOn)
    {
        if(!init)
        {
            Init();
        }

        Image img = this.gameObject.GetComponent<Image>();
        if (img)
        {
            img.color = isOn ? colorOn : colorOff;
            // Materials are swapped only when materialOn is assigned; Text and TextMeshProUGUI
            // only get colour changes.
            if (materialOn != null)
                img.material = isOn ? materialOn : materialOff;
        }

        RawImage rImg = this.gameObject.GetComponent<RawImage>();
        if (rImg)
        {
            rImg.color = isOn ? colorOn : colorOff;
            if (materialOn != null)
                rImg.material = isOn ? materialOn : materialOff;
        }

        Text txt = this.gameObject.GetComponent<Text>();
        if(txt)
        {
            txt.color = isOn ? colorOn : colorOff;
        }

        TextMeshProUGUI tmpTxt = this.gameObject.GetComponent<TextMeshProUGUI>();
        if (tmpTxt)
        {
            tmpTxt.color = isOn ? colorOn : colorOff;
        }
    }
}

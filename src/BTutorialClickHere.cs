/*
 * Pulsing highlight placed over one tutorial button or toggle. Show stores the target, sizes and
 * activates the highlight through ShowInfo, and subscribes OnClick. When the button is clicked or
 * the toggle changes, OnClick unsubscribes, re-enables the disabled button group and destroys the
 * highlight. Meanwhile Update grows the image fill toward full and cycles its colour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BTutorialClickHere : MonoBehaviour {
    public Image img;
    private Button selectedButton;
    private Toggle selectedToggle;
    private Transform targetPos;
    float velocity;

    public Color colorStart=Color.red;
    public Color colorEnd=Color.green;
    public float duration=1.0F;
    private BDisabledButtonGroup disabledButtonGroup;

    public void Show(Button btnSelected,BDisabledButtonGroup disabledButtonGroup, Vector2 size) {
        this.selectedButton=btnSelected;
        ShowInfo(disabledButtonGroup, size);
        this.selectedButton.onClick.AddListener(OnClick);
    }

    public void Show(Toggle btnSelected, BDisabledButtonGroup disabledButtonGroup, Vector2 size) {
        this.selectedToggle=btnSelected;
        ShowInfo(disabledButtonGroup, size);
        selectedToggle.onValueChanged.AddListener(selectedToggle_onValueChanged);
    }

    /// <summary>
    /// Any change of the toggle's value counts as a click, whether it turns on or off.
    /// </summary>
    void selectedToggle_onValueChanged(bool changed) {
        OnClick();
    }

    void SelectedTabButton_ToggleEvent(bool isSelected) {
        OnClick();
    }

    public void ShowInfo(BDisabledButtonGroup disabledButtonGroup, Vector2 size) {
        this.disabledButtonGroup=disabledButtonGroup;
        var myRt=GetComponent<RectTransform>();
        var imgRt=img.GetComponent<RectTransform>();

        imgRt.sizeDelta=size;
        myRt.anchoredPosition=Vector2.zero;

        gameObject.SetActive(true);

        // The fill restarts at zero so Update can animate it in.
        img.fillAmount=0;
    }
    /// <summary>
    /// Only the button listener is removed here; a toggle stays subscribed.
    /// </summary>
    public void RemoveOnClickListener() {
        if(this.selectedButton!=null) {
            this.selectedButton.onClick.RemoveListener(OnClick);
        }
    }
    public void OnClick() {
        if(this.selectedButton!=null) {
            this.selectedButton.onClick.RemoveListener(OnClick);
        }
        if(this.selectedToggle!=null) {
            this.selectedToggle.onValueChanged.RemoveListener(selectedToggle_onValueChanged);
        }
        // disabledButtonGroup must already have been set by ShowInfo.
        disabledButtonGroup.EnableAll();
        selectedButton=null;
        Destroy(gameObject);
    }




    public void Update() {

        // SmoothDamp eases the fill toward 1 with a smoothing time of 0.3 seconds.
        img.fillAmount=Mathf.SmoothDamp(img.fillAmount, 1, ref velocity, 0.3F);
        // PingPong turns time into a back-and-forth ramp over 0 to duration: with duration 1, time
        // 1.5 gives t = 0.5.
        var t=Mathf.PingPong(Time.time, duration)/duration;
        img.color=Color.Lerp(colorStart, colorEnd, t);
    }
}

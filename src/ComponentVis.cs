/*
 * Draws one crafting component icon with a required quantity. Init binds the type, sprite and
 * optional popup text. UpdateVis compares the quantity against the player's stock and switches the
 * background, text and icon colors between the enough and not-enough looks.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;

public class ComponentVis : MonoBehaviour
{
    public Image bgImg;
    public Image image;
    public TMPro.TextMeshProUGUI qtyTxt;

    public Sprite bgImgHasEnough;
    public Sprite bgImgNotEnough;

    public Color txtColorEnough;
    public Color txtColorNotEnough;

    public Color imgColorEnough;
    public Color imgColorNotEnough;

    private MessagePopupDisplayer msgPopup;
    private ComponentType type;

    private void Awake()
    {
        // The popup is optional; Init fills it only when one exists.
        msgPopup = GetComponent<MessagePopupDisplayer>();
    }

    public void Init(ComponentType type)
    {
        this.type = type;
        image.sprite = DataAsset.Instance.def.globalAssets.GetComponentSprite(type);

        if (msgPopup != null)
        {
            msgPopup.messageStr = ComponentTypeParser.Format(type);
        }
    }

    public ComponentType GetCompType()
    {
        return type;
    }

    public void UpdateVis(int qty)
    {
        qtyTxt.text = qty.ToString();

        // Reads the player's stock of this entry's type, as set by Init.
        int playerQty = (int)PlayerProfile.Instance.crafting.GetCraftingComponent(type).qty;

        // Equal counts as enough: needing 3 and owning 3 gives the has-enough look.
        if (qty <= playerQty)
        {
            bgImg.sprite = bgImgHasEnough;
            qtyTxt.color = txtColorEnough;
            image.color = imgColorEnough;
        }
        else
        {
            bgImg.sprite = bgImgNotEnough;
            qtyTxt.color = txtColorNotEnough;
            image.color = imgColorNotEnough;
        }
    }
}

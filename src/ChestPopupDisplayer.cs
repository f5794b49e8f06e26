/*
 * Shows a shared chest-contents popup while the chest is pressed: pointer down opens it, and
 * release or leaving the chest hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChestPopupDisplayer : MonoBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public Vector3 popupOffset;

	public string chestName;

	public LootSet lootSet;

    public bool active = true;

	public void OnPointerExit(PointerEventData data)
	{
		HideChestPopup();
	}

	public void OnPointerDown(PointerEventData data)
	{
		ShowChestPopup();
	}

	public void OnPointerUp(PointerEventData data)
	{
		HideChestPopup();
	}

	/// <summary>
	/// The active flag only blocks showing; hiding always runs. The popup takes the chest's x and y
	/// plus the offset and keeps the chest's z.
	/// </summary>
	public void ShowChestPopup()
    {
        if (!active)
        {
            return;
        }

		Menus.Instance.chestContentsPopup.Show();
		Menus.Instance.chestContentsPopup.gameObject.transform.position = new Vector3(gameObject.transform.position.x + popupOffset.x, gameObject.transform.position.y + popupOffset.y, gameObject.transform.position.z);
        Menus.Instance.chestContentsPopup.SetContents(chestName, lootSet);
	}

	public void HideChestPopup()
	{
		Menus.Instance.chestContentsPopup.Hide();
	}
}

/*
 * Floor button in tower navigation. It shows a lock when the floor is unavailable and can display
 * a hero's small icon over a rarity background.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class TowerNavButton : MonoBehaviour
{
    public GameObject lockObj;
    public Image heroIcon;
    public Image heroRarityBG;
    public TextMeshProUGUI floorNumTxt;

    [HideInInspector]
    public int floorNum;

    public void SetUnlocked(bool value)
    {
        // A Toggle component must be on the same GameObject. Locking disables it and shows
        // lockObj.
        gameObject.GetComponent<Toggle>().interactable = value;
        lockObj.SetActive(!value);
    }

    public void SetHero(Hero hero)
    {
        // A null hero only hides the icon and leaves the rarity background sprite as it was.
        if (hero == null)
        {
            heroIcon.gameObject.SetActive(false);
        }
        else
        {
            heroIcon.gameObject.SetActive(true);
            heroIcon.sprite = hero.SmallIcon;
            // The rarity sprite array is indexed by the rarity's numeric value.
            heroRarityBG.sprite = DataAsset.Instance.def.globalAssets.heroRaritySmallCircleSprites[(int)hero.Rarity];
        }
    }
}

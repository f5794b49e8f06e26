/*
 * Soul-skill button for a potion unit that also moves the unit's world object to where the button
 * appears on screen. SetupPotion sets the rarity borders, hides the unit icons and finds the
 * unit's view. Update runs the base button logic each frame, but the position sync runs only every
 * half second.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BUISoulSkillPotionButton : BUISoulSkillButton
{
    public Image imgUnitBgIcon;
    public Image imgRarity;
    public Image imgRarityDisabled;
    public Camera screenSpaceCamera;
    public Camera worldCamera;
    public Canvas uiCanvas;

    private BGameControllerView controller;
    private BUnitView unitView;
    private float refreshPosCountdown;
    private int layoutCountdown = 3;
    private float refreshPosInverval = 0.5f;

    /// <summary>
    /// Assumes a centered pivot. For example, a 100×50 rect at scale 2 gives a 200×100 Rect whose
    /// corner is the position minus (100, 50).
    /// </summary>
    public Rect RectTransformToScreenSpace(RectTransform transform)
    {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        return new Rect((Vector2)transform.position - (size * 0.5f), size);
    }

    /// <summary>
    /// Must run before the position sync in Update, since unitView is null until this assigns it.
    /// </summary>
    public void SetupPotion(BUnitView unit)
    {
        var potion = unit.unitModel.soulSkill;

        imgUnitIcon.gameObject.SetActive(false);
        imgUnitBgIcon.gameObject.SetActive(false);
        imgRarity.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)potion.skillAsset.potionRarity);
        imgRarityDisabled.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)potion.skillAsset.potionRarity);

        controller = FindObjectOfType<BGameControllerView>();
        unitView = controller.GetUnitView(skill.owner);
    }

    public override void Update()
    {
        base.Update();

        // The countdown starts at 0, so the first Update syncs at once. After that it syncs once
        // every refreshPosInverval seconds.
        refreshPosCountdown -= Time.deltaTime;
        if (refreshPosCountdown < 0)
        {
            refreshPosCountdown = refreshPosInverval;
        }else {
            return;
        }

        RectTransform rectTransform = gameObject.transform as RectTransform;
        Rect screenSpaceRect = RectTransformToScreenSpace(rectTransform);

        // Maps the button's pivot through the UI camera to screen pixels, then back into the world
        // camera's space.
        Vector3 worldCoordinate = rectTransform.TransformPoint(new Vector3(0, 0, 0));
        Vector3 screenSpaceCoordinate = screenSpaceCamera.WorldToScreenPoint(worldCoordinate);
        // The depth is the world camera's distance from the z = 0 plane, so the point lands on
        // that plane when the camera faces along z.
        screenSpaceCoordinate.z = -worldCamera.transform.position.z;
        worldCoordinate = worldCamera.ScreenToWorldPoint(screenSpaceCoordinate);

        unitView.transform.position = worldCoordinate;
    }
}

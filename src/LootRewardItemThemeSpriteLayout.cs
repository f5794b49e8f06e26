using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Where a reward item draws the image of one sprite slot (LootItemSpriteLayout): its position and
/// size in the item.
/// </summary>
[System.Serializable]
public class LootRewardItemThemeSpriteLayout
{
    public LootItemSpriteLayout layout;
    public Vector2 position;
    public Vector2 size;

    public void Apply(Image image)
    {
        image.rectTransform.anchoredPosition = position;
        image.rectTransform.sizeDelta = size;
    }
}

/*
 * Serialized sprite references for food, gold, platinum, skill points, skill scrolls and training
 * points.
 */
using TMPro;
using UnityEngine;

public class BLootItemTheme : MonoBehaviour
{
    public Sprite foodSprite;
    public Sprite goldSprite;
    public Sprite platinumSprite;
    public Sprite skillPointsSprite;
    public Sprite skillScrollSprite;
    public Sprite trainingPointsSprite;
}

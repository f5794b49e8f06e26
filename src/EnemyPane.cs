/*
 * Fills one enemy tile from a unit asset: its icon, rarity background and border, a boss marker,
 * and a count label. It keeps the asset so GetDef can return it later.
 */
using UnityEngine;
using TouchScript.Gestures;
using UnityEngine.UI;
using TMPro;

public class EnemyPane : MonoBehaviour
{
    public Image enemyImg;
    public Image enemyBG;
    public Image enemyBorder;
    public GameObject bossHolder;

    public TextMeshProUGUI enemyCount;

    UnitAsset enemyDef;

    public void Init(UnitAsset enemyDef, int count)
    {
        this.enemyDef = enemyDef;

        enemyImg.sprite = enemyDef.icon;
        // Rarity is cast to int to index the shared sprite lists, so each list needs an entry for
        // every rarity value.
        enemyBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)enemyDef.rarity];
        enemyBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)enemyDef.rarity];

        if(enemyDef.isBoss)
        {
            bossHolder.SetActive(true);
        }
        else
        {
            bossHolder.SetActive(false);
        }

        enemyCount.text = "x" + count;

        // A count of 1 leaves the label blank instead of "x1"; any other count, 0 included, shows
        // as "x" plus the number, for example 5 gives "x5".
        if (count == 1)
        {
            enemyCount.text = string.Empty;
        }
    }

    public UnitAsset GetDef()
    {
        return enemyDef;
    }
}

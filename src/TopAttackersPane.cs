/*
 * Fills one leaderboard row with position, name, keeper level and score, picks the score icon by
 * event type, and tints the row to mark the player's own entry or a top position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TopAttackersPane : MonoBehaviour
{
    public TextMeshProUGUI positionTxt;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI keeperLevelTxt;
    public Image keeperLevelImg;
    public TextMeshProUGUI trophiesTxt;
    public Image trophyImg;
    public Sprite[] trophyImages;
    public Color[] backgroundColors;
    public Image background;
    public GameObject fancyObj;

    [HideInInspector]
    public string guildID;

	public void Init(int position, string name, int keeperLevel, int trophies, bool isUser, SKUEventType eventType) {
        positionTxt.text = StrUtil.ToRacePosition(position);
        nameTxt.text = name;
        // A keeper level of -1 leaves the text blank.
        keeperLevelTxt.text = keeperLevel == -1 ? string.Empty : keeperLevel.ToString();
        trophiesTxt.text = trophies.ToString("N0");

        trophyImg.gameObject.SetActive(true);
        keeperLevelImg.gameObject.SetActive(true);
        // trophyImages needs three entries. For event types not listed here, the current sprite is
        // kept and both icons stay visible.
        switch (eventType) {
            case SKUEventType.AttackTower: {
                trophyImg.sprite = trophyImages[0];
                break;
            }
            case SKUEventType.HeroBattle: {
                trophyImg.sprite = trophyImages[1];
                break;
            }
            case SKUEventType.Catacombs: {
                trophyImg.sprite = trophyImages[2];
                break;
            }
            case SKUEventType.Prestige:
            case SKUEventType.BossPortalGuilds: {
                trophyImg.gameObject.SetActive(false);
                keeperLevelImg.gameObject.SetActive(false);
                break;
            }
        }

        fancyObj.SetActive(false);

        if (isUser) {
            background.color = backgroundColors[4];
            fancyObj.SetActive(true);
        } else {
            // Positions below 4 get their own color and the fancy overlay. backgroundColors needs
            // five entries, with index 4 as the player's color, which takes priority over
            // position.
            if (position < 4) {
                background.color = backgroundColors[position];
                fancyObj.SetActive(true);
            } else {
                background.color = backgroundColors[0];
            }
        }
    }

    public void SetName(string newName) {
        nameTxt.text = newName;
    }
}

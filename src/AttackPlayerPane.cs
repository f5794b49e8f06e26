/*
 * Handles the attack button on a tower opponent pane. A click either opens the party menu to start
 * a tower attack or, when no attack is available, sends the player to the menu's flow for getting
 * more attacks.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class AttackPlayerPane : MonoBehaviour
{
    public Button attackBtn;
    public TextMeshProUGUI keeperLevelTxt;
    public TextMeshProUGUI trophiesTxt;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI floorsTxt;
    public Image icon;

    private void Awake()
    {
        attackBtn.onClick.AddListener(AttackClicked);
    }

    public void AttackClicked()
    {
        // The profile's tower decides whether an attack is allowed. The party menu opens in
        // AttackTower mode with -1 and Difficulty.None as its other two arguments.
        if(Secure.PlayerProfile.Instance.tower.CanAttackTower())
        {
            Menus.Instance.partyMenu.Open(GameMode.AttackTower, -1, Difficulty.None);
        }
        else
        {
            Menus.Instance.towerAttackMenu.GetMoreAttacksBtnClicked();
        }
    }
}

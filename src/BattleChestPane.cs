/*
 * Shows the key cost and held count for one chest rarity, tints the key and chest icons by whether
 * the player can afford them, and opens a chest after the player confirms. Init must run before
 * UpdateVis or a click, since both read the stored chest data and use its rarity to index the
 * profile's per-rarity chest counts. A click checks chests, then keys, then asks through the
 * shared confirm dialog. On Yes it spends through the profile, shows the loot, refreshes the hero
 * battle menu and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BattleChestPane : MonoBehaviour {

    public Button buyBtn;

    public TextMeshProUGUI keyCostTxt;
    public TextMeshProUGUI chestQtyTxt;

    public GameObject keyObj;
    public GameObject chestObj;

    public GameObject glowObj;

    /// <summary>
    /// Set once by Init. It supplies the key cost and the rarity used as an index into
    /// battleChestCounts.
    /// </summary>
    private BattleChestData data;
    private bool          init = false;

    void Awake() {
        buyBtn.onClick.AddListener(BuyClicked);
    }

    public bool IsInit() {
        return init;
    }

    public void Init(BattleChestData data) {
        this.data = data;

        init = true;
    }

    /// <summary>
    /// Each flag is passed inverted, so the StateColor components are switched on when the player
    /// lacks keys or chests. The glow shows only when both checks pass, e.g. 3 keys against a cost
    /// of 2 with 1 chest held.
    /// </summary>
    public void UpdateVis() {
        keyCostTxt.text   = data.keyCost.ToString();
        chestQtyTxt.text  = Secure.PlayerProfile.Instance.heroBattleData.battleChestCounts[(int)data.rarity].ToString();

        bool hasKeys   = Secure.PlayerProfile.Instance.heroBattleData.battleKeys >= data.keyCost;
        bool hasChests = Secure.PlayerProfile.Instance.heroBattleData.battleChestCounts[(int)data.rarity] > 0;
        SetKeyColors(!hasKeys);
        SetChestColors(!hasChests);

        glowObj.SetActive(hasChests && hasKeys);
    }

    private void SetKeyColors(bool yes) {
        StateColor color = keyObj.GetComponent<StateColor>();
        if(color != null) {
            color.SetOn(yes);
        }

        // The true argument also reaches inactive children, so hidden parts already hold the right
        // state when they are later shown.
        StateColor[] colors = keyObj.GetComponentsInChildren<StateColor>(true);
        foreach(StateColor c in colors) {
            c.SetOn(yes);
        }
    }

    private void SetChestColors(bool yes) {
        StateColor color = chestObj.GetComponent<StateColor>();

        if(color != null) {
            color.SetOn(yes);
        }

        StateColor[] colors = chestObj.GetComponentsInChildren<StateColor>(true);
        foreach(StateColor c in colors) {
            c.SetOn(yes);
        }
    }

    private void BuyClicked() {
        TreasureChestType ctype = TreasureChest.GetHeroBattleTreasureChestType(data.rarity);
        string chestName = TreasureChest.GetChestName(ctype);

        // Chests are checked before keys, so a player with neither sees only the no-chests
        // message.
        if(Secure.PlayerProfile.Instance.heroBattleData.battleChestCounts[(int)data.rarity] <= 0) {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetFormatedText("HeroBattlesDlg.OpenChest.NoChests", "ChestName", chestName));
            return;
        }
        else if(Secure.PlayerProfile.Instance.heroBattleData.battleKeys < data.keyCost) {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("HeroBattlesDlg.OpenChest.NotEnoughKeys"));
            return;
        }
        
        string text = string.Empty;
        // A cost of exactly 1 uses the singular text, which has no key count.
        if(data.keyCost > 1) {
            text = Localization.Instance.GetFormatedText("HeroBattlesDlg.OpenChest.OpenMultipleKeyCost", new [] { "ChestName", "KeyCount" }, new [] { chestName, data.keyCost.ToString() });   
        }
        else {
            text = Localization.Instance.GetFormatedText("HeroBattlesDlg.OpenChest.OpenSingleKeyCost", "ChestName", chestName);   
        }

        // The confirm dialog is shared across menus, so these handlers are attached only for this
        // request, and both are removed in either reply handler.
        Menus.Instance.confirmDialog.YesClickedEvent += ConfirmChestPurchase;
        Menus.Instance.confirmDialog.NoClickedEvent += CancelChestPurchase;
        Menus.Instance.confirmDialog.ShowYesNo(text);
    }

    private void ConfirmChestPurchase() {
        Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmChestPurchase;
        Menus.Instance.confirmDialog.NoClickedEvent -= CancelChestPurchase;

        TreasureChestType ctype = TreasureChest.GetHeroBattleTreasureChestType(data.rarity);
        string chestName = TreasureChest.GetChestName(ctype);

        // The loot returned here goes straight to the chest-open dialog, and the profile is saved
        // only after the menu refresh.
        LootSet rewards = Secure.PlayerProfile.Instance.heroBattleData.OpenBattleChest(data.rarity);

        Menus.Instance.chestOpenDialog.Open(ctype, chestName, rewards);
        Menus.Instance.heroBattleMenu.UpdateBattleChestVis();

        Secure.PlayerProfile.Instance.Save(true);
    }

    private void CancelChestPurchase() {
        Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmChestPurchase;
        Menus.Instance.confirmDialog.NoClickedEvent -= CancelChestPurchase;
    }

}

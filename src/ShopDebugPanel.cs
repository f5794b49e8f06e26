/*
 * Holds references to shop debug inputs and toggles, and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDebugPanel : MonoBehaviour {

    public InputField deductShopHeroTimeInput;

    public Toggle dailyDealSeedTog;
    public Toggle showAllDailyDealsTog;

    public InputField setMoneySpentInput;
}

/*
 * Shows one profile currency as a counter that counts from the old value to the new one over
 * currencyChangeTimeToTake seconds and spawns floating gain or loss popups. OnEnable reads the
 * current amount and subscribes to the profile event matching currencyType; Food also tracks
 * storage size. OnDisable removes the same handlers. ValueChanged adds up changes and restarts the
 * timer. Update turns the summed change into at most one popup per frame and moves the displayed
 * number toward the profile's current amount, which it reads again each frame. DisplayCurrValue
 * formats the number, abbreviating millions and showing Food as amount/storage.
 */
using UnityEngine;
using deVoid.UIFramework;
using DataAssemble;
using TMPro;
using UnityEngine.UI;

public class CurrencyPane : MonoBehaviour
{
    public CurrencyType currencyType;
    public float currencyChangeTimeToTake = 2f;
    public TextMeshProUGUI valueTxt;
    public GameObject subtractCurrencyPrefab;
    public GameObject addCurrencyPrefab;
    public bool disableDecrementAnims;
    public Animator animator;

    /// <summary>
    /// currValue is what is displayed, and startValue is where the current count began.
    /// </summary>
    int currValue;
    int startValue;
    float timer;
    /// <summary>
    /// Sum of changes since the last Update, so several events in one frame produce a single popup.
    /// </summary>
    int totalChange;

    int foodStorage;

    private void OnEnable()
    {
        currValue = Secure.PlayerProfile.Instance.GetCurrencyAmount(currencyType);
        // The timer starts at full duration, so Update does not count until a change arrives.
        timer = currencyChangeTimeToTake;
        switch(currencyType)
        {
            case CurrencyType.Gold:
                Secure.PlayerProfile.Instance.GoldChangedEvent += ValueChanged;
                break;
            case CurrencyType.Metal:
                Secure.PlayerProfile.Instance.MetalChangedEvent += ValueChanged;
                break;
            case CurrencyType.Food:
                Secure.PlayerProfile.Instance.kitchen.FoodChangedEvent += ValueChanged;
                Secure.PlayerProfile.Instance.kitchen.MaxFoodStorageChangedEvent += FoodStorageChanged;
                foodStorage = Secure.PlayerProfile.Instance.kitchen.GetFoodStorageSize();
                break;
            case CurrencyType.TrainingPoints:
                Secure.PlayerProfile.Instance.TPChangedEvent += ValueChanged;
                break;
            case CurrencyType.SkillPoints:
                Secure.PlayerProfile.Instance.SkillPointsChangedEvent += ValueChanged;
                break;
            case CurrencyType.ArtisanPoints:
                Secure.PlayerProfile.Instance.ArtisanPointsChangedEvent += ValueChanged;
                break;
        }

        DisplayCurrValue();
    }

    private void OnDisable()
    {
        switch (currencyType)
        {
            case CurrencyType.Gold:
                Secure.PlayerProfile.Instance.GoldChangedEvent -= ValueChanged;
                break;
            case CurrencyType.Metal:
                Secure.PlayerProfile.Instance.MetalChangedEvent -= ValueChanged;
                break;
            case CurrencyType.Food:
                Secure.PlayerProfile.Instance.kitchen.FoodChangedEvent -= ValueChanged;
                Secure.PlayerProfile.Instance.kitchen.MaxFoodStorageChangedEvent -= FoodStorageChanged;
                break;
            case CurrencyType.TrainingPoints:
                Secure.PlayerProfile.Instance.TPChangedEvent -= ValueChanged;
                break;
            case CurrencyType.SkillPoints:
                Secure.PlayerProfile.Instance.SkillPointsChangedEvent -= ValueChanged;
                break;
            case CurrencyType.ArtisanPoints:
                Secure.PlayerProfile.Instance.ArtisanPointsChangedEvent -= ValueChanged;
                break;
        }
    }

    public void ValueChanged(int newAmount, int change)
    {
        // Always summed, but Update skips negative popups when disableDecrementAnims is set, so a
        // decrease then shows no popup.
        totalChange += change;
        // With decrement animations off, a drop jumps straight to the new amount and ends any
        // running count.
        if(newAmount < currValue && disableDecrementAnims)
        {
            currValue = newAmount;
            DisplayCurrValue();
            timer = currencyChangeTimeToTake;
            return;
        }

        // The count restarts from the number currently shown, so a change that arrives mid-count
        // continues from the partial value.
        startValue = currValue;

        timer = 0f;
    }

    void CurrencyAnimEnded(CurrencyAnim ca)
    {
        ca.AnimationEndEvent -= CurrencyAnimEnded;
        Destroy(ca.gameObject);
    }

    void Update()
    {
        // The sign of the net change picks the prefab; negatives already carry their minus sign,
        // and gains get a "+" added.
        if (totalChange < 0 && !disableDecrementAnims)
        {
            GameObject variableObset = Instantiate<GameObject>(subtractCurrencyPrefab);
            variableObset.transform.SetParent(valueTxt.transform.parent, false);
            CurrencyAnim ca = variableObset.GetComponent<CurrencyAnim>();
            ca.valueTxt.text = totalChange.ToString();
            ca.AnimationEndEvent += CurrencyAnimEnded;

        }
        else if (totalChange > 0)
        {
            GameObject variableObset = Instantiate<GameObject>(addCurrencyPrefab);
            variableObset.transform.SetParent(valueTxt.transform.parent, false);
            CurrencyAnim ca = variableObset.GetComponent<CurrencyAnim>();
            ca.valueTxt.text = "+" + totalChange.ToString();
            ca.AnimationEndEvent += CurrencyAnimEnded;
        }

        // Reset every frame, after any popup is spawned.
        totalChange = 0;
        if (timer < currencyChangeTimeToTake)
        {
            timer += Time.deltaTime;
            int endValue = Secure.PlayerProfile.Instance.GetCurrencyAmount(currencyType);
            if (timer >= currencyChangeTimeToTake)
            {
                // Snaps to the exact amount on the last step, so truncation leaves no remainder.
                currValue = endValue;
            }
            else
            {
                // Linear interpolation, truncated by the int cast: start 100, end 300, duration 2,
                // timer 0.5 gives 100 + 200 * 0.25 = 150.
                currValue = (int)(startValue + ((endValue - startValue) * (timer/currencyChangeTimeToTake)));
            }
            DisplayCurrValue();
        }
    }

    public void AnimateIn()
    {
        // The Animator's integer "State" is set to 1 here and 2 in AnimateOut.
        animator.SetInteger("State", 1);
    }

    public void AnimateOut()
    {
        animator.SetInteger("State", 2);
    }

    void DisplayCurrValue()
    {
        string valStr;
        // Below a million, N0 uses the current culture's separators. From a million up, invariant
        // culture is used, and the two commas divide by a million with one optional decimal:
        // 1234567 becomes "1.2M" and 2000000 becomes "2M".
        if(currValue < 1000000)
        {
            valStr = currValue.ToString("N0");
    }
        else
        {
            valStr = currValue.ToString("#,##0,,.#M", System.Globalization.CultureInfo.InvariantCulture);
        }

        if(currencyType == CurrencyType.Food)
        {
            string maxFoodStr = foodStorage.ToString("N0");
    
            // Rich-text colour marks doubled storage, and an amount above storage is coloured the
            // same way.
            if(Secure.PlayerProfile.Instance.kitchen.doubleMaxFoodStorage)
            {
                maxFoodStr = "<color=#4BFF00>" + maxFoodStr + "</color>";
            }

            if (currValue > foodStorage)
            {
                valueTxt.text = "<color=#4BFF00>" + valStr + "</color>" + "/" + maxFoodStr;
            }
            else
            {
                valueTxt.text = valStr + "/" + maxFoodStr;
            }
    }
        else
        {
            valueTxt.text = valStr;
        }
    }

    void FoodStorageChanged()
    {
        // Storage is cached, so the text is refreshed only when this event or a value change
        // arrives.
        foodStorage = Secure.PlayerProfile.Instance.kitchen.GetFoodStorageSize();
        DisplayCurrValue();
    }
}

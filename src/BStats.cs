/*
 * Holds stat values made of a base, a flat bonus and, for two types, a multiplier, and keeps a
 * cached total in step through the property setters. A plain field adds base and bonus. A
 * multiplied field scales that sum by one plus the multiplier, and the int version rounds the
 * result up. BStats is a component with a hidden list of child stats and fixed answers for curing
 * and untargetable chance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class BBasicStatField
{
    /// <summary>
    /// The underscore fields are public for serialization; writing them directly leaves total
    /// unchanged until UpdateTotal, a setter, Merge or SetZero runs.
    /// </summary>
    public float _baseValue;
    public float _bonus;
    
    public float total;
    
    /// <summary>
    /// Base values add up, while the bonus is taken over from the incoming field rather than
    /// summed.
    /// </summary>
    public void Merge(BBasicStatField field)
    {
        _baseValue += field.BaseValue;
        _bonus = field.Bonus;
        UpdateTotal();
    }
    
    public float BaseValue
    {
        get { return _baseValue; }
        set
        {
            _baseValue = value;
            UpdateTotal();
        }
    }
    
    public float Bonus
    {
        get { return _bonus; }
        set
        {
            _bonus = value;
            UpdateTotal();
        }
    }
    
    public void UpdateTotal()
    {
        total = _baseValue + _bonus;
    }

    /// <summary>
    /// Includes an extra base value in the result without storing it or changing total.
    /// </summary>
    public float CalcTotal(float baseValue)
	{
        float result = (baseValue + _baseValue + _bonus);
		return result;
	}

    public void Add(float amount)
    {
        Bonus += amount;
    }

    /// <summary>
    /// Only the bonus is cleared, so total falls back to the base value.
    /// </summary>
    public void SetZero()
    {
        _bonus = 0;
        UpdateTotal();
    }
}

[System.Serializable]
public class BStatField
{
    public float _baseValue;
    public float _bonus;
    public float _multiplier;
    
    public float total;
    
    public void Merge(BStatField field)
    {
        _baseValue += field.BaseValue;
        _bonus = field.Bonus;
        // The multiplier adds up like the base, while the bonus is taken over from the incoming
        // field.
        _multiplier += field.Multiplier;
        UpdateTotal();
    }
    
    public float BaseValue
    {
        get { return _baseValue; }
        set
        {
            _baseValue = value;
            UpdateTotal();
        }
    }
    
    public float Bonus
    {
        get { return _bonus; }
        set
        {
            _bonus = value;
            UpdateTotal();
        }
    }
    
    public float Multiplier
    {
        get { return _multiplier; }
        set
        {
            _multiplier = value;
            UpdateTotal();
        }
    }
    
    public void UpdateTotal()
    {
        // Base 100, bonus 20 and multiplier 0.5 give (100 + 20) * 1.5 = 180.
        total = (_baseValue + _bonus) * (1 + _multiplier);
    }

    public float CalcTotal(float baseValue)
	{
        // With the values above, CalcTotal(10) gives (10 + 100 + 20) * 1.5 = 195, while total
        // stays 180.
        float result = (baseValue + _baseValue + _bonus) * (1 + _multiplier);
		return result;
	}

    public void Add(BBuffGroup group, float amount)
    {
        // Only BonusAmount goes into the flat bonus; every other group adds to the multiplier.
        if (group == BBuffGroup.BonusAmount)
        {
            Bonus += amount;
        }
        else
        {
            Multiplier += amount;
        }
    }

    public void SetZero()
    {
        _bonus = 0;
        _multiplier = 0;
        UpdateTotal();
    }
}


[System.Serializable]
public class BStatFieldInt
{
    public float _baseValue;
	public float _bonus;
	public float _multiplier;
	
    public int total;
	
	public float BaseValue
	{
		get { return _baseValue; }
		set
		{
			_baseValue = value;
			UpdateTotal();
		}
	}
	
	public float Bonus
	{
		get { return _bonus; }
		set
		{
			_bonus = value;
			UpdateTotal();
		}
	}
	
	public float Multiplier
	{
		get { return _multiplier; }
		set
		{
			_multiplier = value;
			UpdateTotal();
		}
	}

    public void UpdateTotal()
    {
        // Rounding up means base 10 with multiplier 0.25 gives ceil(12.5) = 13.
        total = Mathf.CeilToInt((BaseValue + _bonus) * (1.0f + _multiplier));
    }

    public void Add(BBuffGroup group, int amount)
    {
        if (group == BBuffGroup.BonusAmount)
        {
            Bonus += amount;
        }
        else
        {
            // Amounts here are whole numbers, so adding 1 to the multiplier doubles the total.
            Multiplier += amount;
        }
    }
}

public class BStats : MonoBehaviour  
{
    [HideInInspector]
    public List<BStats> childStats;

    public bool CanCure()
    {
        return false;
    }

    public float UntargetableChance
    {
        get { return 0; }
    }
}

/*
 * Stores the player's potion counts per type and rarity and three equipped potion slots as
 * serializable lists. Validate must run after loading so later calls can rely on both lists
 * existing and three slots being present. Quantity changes go through PotionInv, which clamps at
 * zero, and then raise OnPotionQtyChanged with the stored count. Equip and unequip raise
 * OnEquippedPotionSlotChanged and save the profile. GetSkillCode maps a type and rarity pair to
 * the skill that potion uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One entry per potion type with a separate count for each of the five rarities; the ObscuredInt
/// counts convert implicitly to and from int.
/// </summary>
[Serializable]
public class PotionInv
{
    public PotionType potionType;
    public ObscuredInt qtyCommon;
    public ObscuredInt qtyUncommon;
    public ObscuredInt qtyRare;
    public ObscuredInt qtySuperRare;
    public ObscuredInt qtyEpic;

    /// <summary>
    /// Rarity.None or any rarity not listed reads as zero.
    /// </summary>
    public int GetQty(Rarity rartiy)
    {
        switch (rartiy)
        {
            case Rarity.Common: return qtyCommon;
            case Rarity.Uncommon: return qtyUncommon;
            case Rarity.Rare: return qtyRare;
            case Rarity.SuperRare: return qtySuperRare;
            case Rarity.Epic: return qtyEpic;
        }

        return 0;
    }

    /// <summary>
    /// Negative totals are clamped to zero, so removing more than is held empties the stock: 2
    /// minus 5 gives -3, stored as 0. An unlisted rarity writes nothing.
    /// </summary>
    public void SetQty(Rarity rartiy, int qty)
    {
        if (qty < 0)
        {
            qty = 0;
        }

        switch (rartiy)
        {
            case Rarity.Common: qtyCommon = qty; break;
            case Rarity.Uncommon: qtyUncommon = qty; break;
            case Rarity.Rare: qtyRare = qty; break;
            case Rarity.SuperRare: qtySuperRare = qty; break;
            case Rarity.Epic: qtyEpic = qty; break;
        }
    }
}

/// <summary>
/// A slot holding PotionType.None and Rarity.None is empty, which is what UnequipPotion writes.
/// </summary>
[Serializable]
public class EquippedPotion
{
    public PotionType potionType;
    public Rarity rarity;

    public SkillCode GetSkillCode()
    {
        return PotionInventory.GetSkillCode(this.potionType, this.rarity);
    }
}

[Serializable]
public class PotionInventory
{
    /// <summary>
    /// Slot count that Validate guarantees; GetEquippedPotion, EquipPotion and UnequipPotion index
    /// equippedPotions directly, so slotIndex must be 0 to 2.
    /// </summary>
    public const int equippedSlots = 3;

    public List<PotionInv> potions;
    public List<EquippedPotion> equippedPotions;

    /// <summary>
    /// Rebuilt by Validate from the four private costs below in the order uncommon, rare, super
    /// rare, epic, so index 0 is the cost of converting to uncommon.
    /// </summary>
    public List<int> conversionCosts;

    public int numPotionsForConvert = 3;
    int convertToUncommonCost = 100;
    int convertToRareCost = 500;
    int convertToSuperRareCost = 1000;
    int convertToEpicCost = 5000;
    
    public delegate void PotionQtyChangedDelegate(PotionType potionType, Rarity rarity, int qty);
    public delegate void EquippedPotionSlotChangedDelegate(int slotIndex, PotionType potionType, Rarity rarity);
    
    /// <summary>
    /// Call after loading and before any other method here; it creates missing lists, pads the
    /// slots, drops entries typed None and rebuilds the cost table.
    /// </summary>
    public void Validate(Secure.PlayerProfile profile)
    {
        if (potions == null)
        {
            potions = new List<PotionInv>();
        }

        if (equippedPotions == null)
        {
            equippedPotions = new List<EquippedPotion>();
        }

        //populate slots
        while (equippedPotions.Count < equippedSlots)
        {
            equippedPotions.Add(new EquippedPotion());
        }

        //remove potions that don't exist anymore
        for (int i = 0; i < potions.Count; ++i)
        {
            PotionInv inst = potions[i];
            if (inst.potionType == PotionType.None)
            {
                potions.RemoveAt(i);
                // Stepping i back after RemoveAt stops the loop from skipping the entry that
                // shifts into the removed position.
                i--;
                continue;
            }
        }

        //refresh conversion costs
        conversionCosts = new List<int>(new int[] { convertToUncommonCost, convertToRareCost, convertToSuperRareCost, convertToEpicCost });
    }

    /// <summary>
    /// Clears only the counts; equipped slots are left as they are, and GetPotionInv recreates
    /// entries on demand.
    /// </summary>
    public void ResetAll()
    {
        potions = new List<PotionInv>();
    }

    /// <summary>
    /// Linear search by type; an absent type gets a new zero-count entry appended, so this never
    /// returns null and plain reads can grow the list.
    /// </summary>
    public PotionInv GetPotionInv(PotionType potionType)
    {
        foreach (PotionInv inst in potions)
        {
            if (inst.potionType == potionType)
            {
                return inst;
            }
        }

        //missing data, add it here
        PotionInv inv = new PotionInv();
        inv.potionType = potionType;
        potions.Add(inv);
        return inv;
    }

    /// <summary>
    /// Matches the type at any rarity.
    /// </summary>
    public bool IsPotionEquipped(PotionType potionType)
    {
        foreach (EquippedPotion equipPotion in this.equippedPotions)
        {
            if (equipPotion.potionType == potionType)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsPotionEquipped(PotionType potionType, Rarity rarity)
    {
        foreach (EquippedPotion equipPotion in this.equippedPotions)
        {
            if (equipPotion.potionType == potionType && equipPotion.rarity == rarity)
            {
                return true;
            }
        }

        return false;
    }

    public EquippedPotion GetEquippedPotion(int slotIndex)
    {
        return this.equippedPotions[slotIndex];
    }

    /// <summary>
    /// Returns the first slot holding the type, or -1 if no slot does.
    /// </summary>
    public int GetEquippedPotionSlot(PotionType potionType)
    {
        int index = 0;
        foreach (EquippedPotion equipPotion in this.equippedPotions)
        {
            if (equipPotion.potionType == potionType)
            {
                return index;
            }

            index++;
        }

        return -1;
    }

    /// <summary>
    /// Is a potion equipped in a given slot
    /// used to prevent us from equipping the same potion twice
    /// i.e. equipping a heal to slot 1 & 2
    /// </summary>
    public bool IsAlreadyEquippedInSlot(PotionType potionType, int slotIndex)
    {
        // Same result as comparing equippedPotions[slotIndex].potionType, except an out-of-range
        // slotIndex gives false instead of throwing.
        int index = 0;
        foreach (EquippedPotion equipPotion in this.equippedPotions)
        {

            if (equipPotion.potionType == potionType && index == slotIndex)
            {
                return true;
            }

            index++;
        }

        return false;
    }

    public event PotionQtyChangedDelegate OnPotionQtyChanged;
    public event EquippedPotionSlotChangedDelegate OnEquippedPotionSlotChanged;

    /// <summary>
    /// Overwrites the slot without checking stock or whether the type already sits in another slot;
    /// listeners are told before the profile is saved.
    /// </summary>
    public void EquipPotion(int slotIndex, PotionType potionType, Rarity rarity)
    {
        this.equippedPotions[slotIndex].potionType = potionType;
        this.equippedPotions[slotIndex].rarity = rarity;

        if (this.OnEquippedPotionSlotChanged != null)
        {
            this.OnEquippedPotionSlotChanged(slotIndex, potionType, rarity);
        }

        Secure.PlayerProfile.Instance.Save(false);
    }

    public void UnequipPotion(int slotIndex)
    {
        this.equippedPotions[slotIndex].potionType = PotionType.None;
        this.equippedPotions[slotIndex].rarity = Rarity.None;

        if (this.OnEquippedPotionSlotChanged != null)
        {
            this.OnEquippedPotionSlotChanged(slotIndex, PotionType.None, Rarity.None);
        }

        Secure.PlayerProfile.Instance.Save(false);
    }

    public int GetPotionQty(PotionType potionType, Rarity rarity)
    {
        PotionInv inv = GetPotionInv(potionType);
        return inv.GetQty(rarity);
    }

    public void IncreasePotionQty(PotionType potionType, Rarity rarity, int increaseAmount)
    {
        PotionInv inv = GetPotionInv(potionType);
        // The sum passes through SetQty, so the zero clamp applies: with 4 held and increaseAmount
        // -6 the stored count is 0.
        inv.SetQty(rarity, inv.GetQty(rarity) + increaseAmount);

        if (this.OnPotionQtyChanged != null)
        {
            // Listeners receive the stored count after clamping, not the amount changed; neither
            // quantity method saves the profile.
            this.OnPotionQtyChanged(potionType, rarity, this.GetPotionInv(potionType).GetQty(rarity));
        }
    }

    public void DecreasePotionQty(PotionType potionType, Rarity rarity, int decreaseAmount)
    {
        PotionInv inv = GetPotionInv(potionType);
        // For example, 3 held and decreaseAmount 1 leaves 2, while decreaseAmount 5 leaves 0.
        inv.SetQty(rarity, inv.GetQty(rarity) - decreaseAmount);

        if (this.OnPotionQtyChanged != null)
        {
            this.OnPotionQtyChanged(potionType, rarity, this.GetPotionInv(potionType).GetQty(rarity));
        }
    }

    /// <summary>
    /// Each of the five potion types has a distinct skill per rarity; any other type or rarity,
    /// including None, gives SkillCode.None.
    /// </summary>
    public static SkillCode GetSkillCode(PotionType potionType, Rarity rarity)
    {
        switch (potionType)
        {
            case PotionType.Resurrect:
                switch (rarity)
                {
                    case Rarity.Common: return SkillCode.PotionUser_Resurrect_Common;
                    case Rarity.Uncommon: return SkillCode.PotionUser_Resurrect_Uncommon;
                    case Rarity.Rare: return SkillCode.PotionUser_Resurrect_Rare;
                    case Rarity.SuperRare: return SkillCode.PotionUser_Resurrect_SuperRare;
                    case Rarity.Epic: return SkillCode.PotionUser_Resurrect_Epic;
                    default: return SkillCode.None;
                }
            case PotionType.Heal:
                switch (rarity)
                {
                    case Rarity.Common: return SkillCode.PotionUser_Heal_Common;
                    case Rarity.Uncommon: return SkillCode.PotionUser_Heal_Uncommon;
                    case Rarity.Rare: return SkillCode.PotionUser_Heal_Rare;
                    case Rarity.SuperRare: return SkillCode.PotionUser_Heal_SuperRare;
                    case Rarity.Epic: return SkillCode.PotionUser_Heal_Epic;
                    default: return SkillCode.None;
                }
            case PotionType.Soul:
                switch (rarity)
                {
                    case Rarity.Common: return SkillCode.PotionUser_Soul_Common;
                    case Rarity.Uncommon: return SkillCode.PotionUser_Soul_Uncommon;
                    case Rarity.Rare: return SkillCode.PotionUser_Soul_Rare;
                    case Rarity.SuperRare: return SkillCode.PotionUser_Soul_SuperRare;
                    case Rarity.Epic: return SkillCode.PotionUser_Soul_Epic;
                    default: return SkillCode.None;
                }
            case PotionType.Immune:
                switch (rarity)
                {
                    case Rarity.Common: return SkillCode.PotionUser_Immune_Common;
                    case Rarity.Uncommon: return SkillCode.PotionUser_Immune_Uncommon;
                    case Rarity.Rare: return SkillCode.PotionUser_Immune_Rare;
                    case Rarity.SuperRare: return SkillCode.PotionUser_Immune_SuperRare;
                    case Rarity.Epic: return SkillCode.PotionUser_Immune_Epic;
                    default: return SkillCode.None;
                }
            case PotionType.Rage:
                switch (rarity)
                {
                    case Rarity.Common: return SkillCode.PotionUser_Rage_Common;
                    case Rarity.Uncommon: return SkillCode.PotionUser_Rage_Uncommon;
                    case Rarity.Rare: return SkillCode.PotionUser_Rage_Rare;
                    case Rarity.SuperRare: return SkillCode.PotionUser_Rage_SuperRare;
                    case Rarity.Epic: return SkillCode.PotionUser_Rage_Epic;
                    default: return SkillCode.None;
                }
        }

        return SkillCode.None;
    }
}

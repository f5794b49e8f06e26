/*
 * Grants a quantity of one crafting component type. The LootDef stores the type followed by the
 * quantity. ComponentType.Random acts as a placeholder that Convert resolves by rolling a concrete
 * component and quantity from the loot formula at the config's adventure level. Apply adds the
 * stored type and quantity to the crafting inventory as they are. Merge combines only entries of
 * the same component type.
 */
using System;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootComponent : ILoot
{
    public ComponentType componentType;
    public int qty;

    public LootComponent(ComponentType componentType, int qty)
    {
        this.componentType = componentType;
        this.qty = qty;
    }

    public LootType GetLootType()
    {
        return LootType.Component;
    }
    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // Index 0 holds the component type and index 1 the quantity. FromRewardDef reads them back
        // in this order.
        def.Init(GetLootType(), new int[] { (int)this.componentType, this.qty });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        ComponentType component = (ComponentType)from.intValues[0];
        int qty = from.intValues[1];

        LootComponent lootComponent = new LootComponent(component, qty);
        return lootComponent;
    }
    
    public void Apply()
    {
        // Uses the stored type and quantity directly. No Random resolution happens on this path.
        PlayerProfile.Instance.crafting.IncCraftingComponentQty(this.componentType, this.qty);
    }
    
    public bool Merge(ILoot combine)
    {
        LootComponent component = (LootComponent)combine;
        // Quantities are summed only for matching types. Two Random entries also match each other,
        // but Convert ignores their summed quantity and rolls its own.
        if (component.componentType == componentType)
        {
            this.qty += component.qty;
            return true;
        }
        return false;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // For Random, the stored qty is not used. Both the component and its quantity come from a
        // roll at config.adventureLevel.
        if (componentType == ComponentType.Random)
        {
            LootFormulaDef lootFormula = DataAsset.Instance.def.loot;
            ComponentWeight weight = lootFormula.RollComponent(config.adventureLevel);

            newRS.AddComponent(weight.component, weight.GetQty(config.adventureLevel));
        }
        else
        {
            newRS.AddComponent(this.componentType, this.qty);
        }
    }

    public int GetQuantity()
    {
        return this.qty;
    }

    public string GetName()
    {
        return ComponentTypeParser.Format(this.componentType);
    }

    public string GetPluralName()
    {
        return ComponentTypeParser.FormatPlural(this.componentType);
    }

    public int GetLevel()
    {
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        LootItemSpriteLayout[] layout = new LootItemSpriteLayout[1];

        return layout;
    }

    public Sprite[] GetSprites()
    {
        Sprite[] sprites = new Sprite[1];
        // The sprite is looked up by component type from the global assets.
        sprites[0] = DataAsset.Instance.def.globalAssets.GetComponentSprite(this.componentType);
        return sprites;
    }

    public string GetItemTitle()
    {
        return Localization.Instance.GetText("LootItem.Component.Title");
    }

    public string GetItemMessage()
    {
        return ComponentTypeParser.Format(this.componentType);
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
}

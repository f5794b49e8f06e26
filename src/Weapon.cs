/*
 * Wraps a weapon code as an equippable, combinable item. All stats, names, icons and limits are
 * read from the matching weapon definition at the item's current level. The definition is not
 * saved: it is fetched lazily by code from the player profile's data, or set through InitDataDef,
 * which also copies the minimum level and crafting recipe. In binary saves, Write and Read append
 * the weapon code after the base fields, and Create reads a weapon and resolves its definition in
 * one step.
 */
using UnityEngine;
using System.Collections.Generic;
using Secure;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.IO;

[System.Serializable]
public class Weapon : EquippableItem
{
	public WeaponCode weaponCode;

    [JsonIgnore]
    [XmlIgnore]
	[System.NonSerialized]
	WeaponAsset _weaponDef;

	public Weapon() { }

    [JsonIgnore]
    [XmlIgnore]
    public WeaponAsset weaponDef
    {
        get 
		{
			// The definition is non-serialized, so it is null after loading until first use here;
			// once found it is cached.
			if( _weaponDef == null )
			{
				_weaponDef = PlayerProfile.Instance.data.def.GetWeapon( weaponCode );
			}
			return _weaponDef;
        }
        set { _weaponDef = value; }
    }

	public void InitDataDef( WeaponAsset weaponDef ) 
	{
        this.weaponDef = weaponDef;

        // A null definition is accepted here and leaves a minimum level of 0 and no recipe.
        minLevel = weaponDef == null ? 0 : weaponDef.minLevel;
        craftingRecipeDef = weaponDef == null ? null : weaponDef.craftingRecipe;
    }

    [JsonIgnore]
    public override string Name
	{
		get { return weaponDef.WeaponName; }
	}

    public override string GetDescription()
    {
        return weaponDef.Description;
    }

	public override string GetBonusDescription()
	{
		return weaponDef.bonusEffects.GetBonusDescription( level );
	}

    [JsonIgnore]
    public override Sprite Icon
	{
		get 
		{ 
			return weaponDef.icon;
		}
    }

    public int GetDamage()
    {
        return weaponDef.GetDamage(level);
    }

    public override int GetBaseAttack()
    {
        return weaponDef.GetAttack(level);
    }

    public override int GetBaseDefence()
    {
        return weaponDef.GetDefence(level);
    }


    public override string GetClassString()
    {
        return WeaponClassTypeParser.ToString( weaponDef.weaponClass );
    }

    public override Sprite GetClassIcon()
    {
        // The weapon class enum value indexes the sprite array directly, so the array order must
        // follow the enum order.
        return DataAsset.Instance.def.globalAssets.weaponTypeSprites[(int)weaponDef.weaponClass];
    }

	public float TotalPropertyValue( BuffPropertyType weapProperty )
	{
		return weaponDef.bonusEffects.TotalPropertyValue( weapProperty );
	}


	[JsonIgnore]
    public override Rarity Rarity
	{
		get { return weaponDef.rarity; }
	}

    public override List<UnitAsset> GetHeroesEquippableBy()
    {
        return weaponDef.GetHeroesEquippableBy();
    }

    [JsonIgnore]
    public override int ClassType
    {
        get { return (int)weaponDef.weaponClass; }
    }

    [JsonIgnore]
    public override int MaxLevel
    {
        get { return weaponDef.maxLevel; }
    }

    public Weapon Clone()
    {
        Weapon clone = new Weapon();
        this.CloneInto( clone );
        clone.weaponCode = weaponCode;
        // Shares the original's definition reference instead of looking it up again.
        clone.weaponDef = weaponDef;
        return clone;
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        // Written after the base fields; Read must consume them in the same order.
        writer.Write((int)weaponCode);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        weaponCode = (WeaponCode)reader.ReadInt32();
    }

    public static Weapon Create(BinaryReader reader)
    {
        Weapon instance = new Weapon();
        instance.Read(reader);
        instance.InitDataDef(PlayerProfile.Instance.data.def.GetWeapon(instance.weaponCode));
        return instance;
    }
}

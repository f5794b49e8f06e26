/*
 * Stores one tower floor as six fixed spaces, two columns by three rows, each holding a unit code
 * and uid. An empty space has UnitCode.None and uid 0. Floors can be deep-copied and compared
 * space by space.
 */
using System;
using Secure;

/// <summary>
/// One placement slot; a unit is identified by both its code and its uid.
/// </summary>
[Serializable]
public class TowerFloorUnit
{
    public UnitCode unitCode;
    public int unitUID;

	public TowerFloorUnit()
    {
    }

    /// <summary>
    /// Copies both fields, so changing the clone leaves the original slot untouched.
    /// </summary>
    public TowerFloorUnit Clone()
    {
        return new TowerFloorUnit {
            unitCode = this.unitCode,
            unitUID = this.unitUID,
        };
    }

    public bool IsEqual(TowerFloorUnit unit)
    {
        return unitCode == unit.unitCode && unitUID == unit.unitUID;
    }
}

[Serializable]
public class TowerFloor
{
    private const int numOfColumns = 2;
	private const int numOfRows    = 3;

	public TowerFloorUnit[] floorSpaces;

	public TowerFloor()
	{
	}

    /// <summary>
    /// Replaces a missing or wrongly sized array with six empty spaces. A correctly sized array is
    /// kept as it is.
    /// </summary>
    public void Validate()
    {
        int numOfSpaces = numOfRows * numOfColumns; //num of rows in formation * num of columns in formation 
        if (floorSpaces == null || floorSpaces.Length != numOfSpaces)
        {
            floorSpaces = new TowerFloorUnit[numOfSpaces];
            for (int i = 0; i < numOfSpaces; i++)
            {
                floorSpaces[i] = new TowerFloorUnit();
            }
        }
    }

    public int  GetUnitCount()
    {
        int unitCounter = 0;
        if (floorSpaces != null)
        {
            foreach (var floorUnit in floorSpaces)
            {
                if (floorUnit.unitCode != UnitCode.None)
                {
                    unitCounter++;
                }
            }
        }
        

        return unitCounter; 
    }

    public TowerFloorUnit   GetFloorUnit( int index )
    {
        return floorSpaces[index];
    }

    /// <summary>
    /// Returns the code that was removed, which is None if the space was already empty.
    /// </summary>
    public UnitCode ClearFloorSpace(int space)
    {
        UnitCode removedUnit = floorSpaces[space].unitCode;
        floorSpaces[space].unitCode = UnitCode.None;
        floorSpaces[space].unitUID = 0;
        return removedUnit;
    }

    public void AddUnitToSpace(int space, UnitCode unitCode, int uid)
    {
        TowerFloorUnit unit = floorSpaces[space];
        unit.unitCode = unitCode;
        unit.unitUID  = uid;
    }

    /// <summary>
    /// Returns the first matching space index, or -1 when the unit is not on this floor.
    /// </summary>
    public int IsUnitOnFloor(UnitCode unitCode, int uid)
    {
        int index = 0;
        foreach (var unit in floorSpaces)
        {
            if (unit.unitCode == unitCode && unit.unitUID == uid)
            {
                return index;
            }
            index++;
        }

        return -1;
    }

    /// <summary>
    /// Heroes are looked up in the profile by unit code only; the first space whose code resolves
    /// to a hero wins.
    /// </summary>
    public Hero   GetHero()
    {
        foreach (var unit in floorSpaces)
        {
            if (unit.unitCode == UnitCode.None)
            {
                continue;
            }
            Hero hero = PlayerProfile.Instance.GetHero( unit.unitCode );
            if (hero != null)
            {
                return hero;
            }
        }

        return null;
    }

    public TowerFloor Clone()
    {
        TowerFloor clonedFloor = new TowerFloor();
        clonedFloor.floorSpaces = new TowerFloorUnit[floorSpaces.Length];
        for (int i = 0; i < floorSpaces.Length; i++)
        {
            TowerFloorUnit curUnit = floorSpaces[i];
            clonedFloor.floorSpaces[i] = curUnit.Clone();
        }

        return clonedFloor;
    }

    /// <summary>
    /// Floors are equal only when they have the same size and the same code and uid in every space,
    /// in order.
    /// </summary>
    public bool IsEqual(TowerFloor floor)
    {
        if (floorSpaces.Length != floor.floorSpaces.Length)
        {
            return false;
        }

        for (int i = 0; i < floorSpaces.Length; i++)
        {
            if (floorSpaces[i].IsEqual(floor.floorSpaces[i]) == false)
            {
                return false;
            }
        }

        return true;
    }

}

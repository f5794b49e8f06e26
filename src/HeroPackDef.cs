/// <summary>
/// A hero pack on sale: its shop item and which heroes may get it (rarity, and the soul (star)
/// level or keeper level from which it is offered).
/// </summary>
[System.Serializable]
public class HeroPackDef
{
    public int shopItemID;
    public Rarity rarity;
    public int starLevelReq;
    public int keeperLevelReq;
}

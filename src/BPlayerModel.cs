/// <summary>
/// Holds gold and tp multipliers; Clone copies both into a new instance.
/// </summary>
public class BPlayerModel
{
    public float goldMultiplier;
    public float tpMultiplier;

    public BPlayerModel Clone()
    {
        BPlayerModel c = new BPlayerModel();
        c.goldMultiplier = this.goldMultiplier;
        c.tpMultiplier = this.tpMultiplier;

        return c;
    }
}

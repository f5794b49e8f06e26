/// <summary>
/// Splits value into amount near-equal integers, giving the remainder to the first entries: 10 over
/// 3 gives 4, 3, 3.
/// </summary>
public class MathUtil
{
  public static int[] DivideIntOverAmount(int value, int amount)
  {
    int[] amounts = new int[amount];

    for (int i = 0; i < amount; i++)
    {
      amounts[i] = value / amount;
    }
    for (int i = 0; i < value % amount; i++)
    {
      amounts[i]++;
    }

    return amounts;
  }
}

/*
 * Describes dice in "NdM" form, such as 2d6, and rolls them. Static flags make every roll return
 * the fixed best or worst total instead.
 */
using UnityEngine;

[System.Serializable]
public class Dice
{
	public static bool unitTest = false;
	public static bool unitTestBestRoll = true;

	public int diceCount;
	public int diceSides;

	public bool CanRoll { get { return diceCount > 0; } }
	public string DiceName { get { return diceCount + "d" + diceSides; } }
	public int Min { get { return diceCount; } }
	public int Max { get { return diceCount * diceSides; } }

	public static Dice Parse(string data)
	{
		Dice dice = new Dice();
		// An empty string or "0" yields a zero-dice object whose Roll returns 0.
		if (data == string.Empty || data == "0")
		{
			return dice;
		}

		string[] s = data.Split("d".ToCharArray());
		dice.diceCount = int.Parse(s[0]);
		dice.diceSides = int.Parse(s[1]);

		return dice;
	}

	public static Dice Create(int diceCount, int diceSides)
	{
		return new Dice() {diceCount = diceCount, diceSides = diceSides};
	}

	public int Roll()
	{
		if (diceCount == 0)
		{
			return 0;
		}

		if(unitTest)
		{
			if(unitTestBestRoll)
				return Max;

			return Min;
		}

		int total = 0;
		for (int i = 0; i < diceCount; i++)
		{
			// The integer Random.Range excludes its upper bound, so each die gives 1 to diceSides,
			// and 2d6 totals 2 to 12.
			total += Random.Range(1, diceSides + 1);
		}

		return total;
	}
}

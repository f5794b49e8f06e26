/*
 * Formats numbers for display: percentages, Roman numerals, K/M abbreviations and ordinals.
 */
using System.Globalization;

public static class StrUtil
{
    public static string Perc(float number)
    {
        // The "0%" format multiplies by 100 and rounds: 0.256 gives "26%".
        return number.ToString("0%");
    }


    public static string Perc(double number)
    {
        return number.ToString("0%");
    }


    /// <summary>
    /// Covers only 1 to 10. Any other value returns the placeholder text.
    /// </summary>
    public static string ToRomanNumeral(int value)
    {
        switch (value)
        {
            case 1: return "I";
            case 2: return "II";
            case 3: return "III";
            case 4: return "IV";
            case 5: return "V";
            case 6: return "VI";
            case 7: return "VII";
            case 8: return "VIII";
            case 9: return "IX";
            case 10: return "X";
            default: return "NOT IMPLEMENTED";
        }
    }

    /// <summary>
    /// A comma right before the decimal point divides by 1000, and two commas divide by a million.
    /// So 1500 gives "1.5K" and 2345678 gives "2.3M". Values below 1000, negatives included, are
    /// returned as plain numbers.
    /// </summary>
    public static string ToIntKM(int qty)
    {
        if (qty < 1000)
        {
            return qty.ToString();
        }
        else
        {
            if (qty >= 1000 && qty < 1000000)
                return qty.ToString("#,#0,.#K", CultureInfo.InvariantCulture);
            else
                return qty.ToString("#,##0,,.#M", CultureInfo.InvariantCulture);
        }
    }

    public static string ToRacePosition(int num)
    {
        // Zero and negative numbers get no suffix.
        if (num <= 0)
        {
            return num.ToString();
        }

        // 11, 12 and 13, and any number ending in them such as 112, take "th" before the
        // last-digit rule. So 21 gives "21st" but 111 gives "111th".
        switch (num % 100)
        {
            case 11:
            case 12:
            case 13:
                return num + "th";
        }

        switch (num % 10)
        {
            case 1:
                return num + "st";
            case 2:
                return num + "nd";
            case 3:
                return num + "rd";
            default:
                return num + "th";
        }
    }
}

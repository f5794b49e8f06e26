/*
 * Formats a loot quantity for display, returning an empty string for single items unless the loot
 * asks to always show it.
 */
using UnityEngine;
using System.Globalization;

public class LootUtil {
    public static string FormatQty( ILoot reward ) {
        bool alwaysDisplayQuantity = reward.AlwaysDisplayQuantity();

        if (alwaysDisplayQuantity || reward.GetQuantity() > 1) {
            int displayValue = reward.GetQuantity();

            if (displayValue < 10000) {
                return reward.GetQuantity().ToString();
            } else if (displayValue >= 10000 && displayValue < 1000000) {
                // The comma just before the point divides by 1000, so 12345 shows as 12.3K; the M
                // format divides twice, so 1500000 shows as 1.5M.
                return reward.GetQuantity().ToString( "#,#0,.#K", CultureInfo.InvariantCulture );
            } else {
                return reward.GetQuantity().ToString( "#,##0,,.#M", CultureInfo.InvariantCulture );
            }
        }
        return string.Empty;
    }
}

// Stand-in for the maker's framework JSON helper (Renromex.Framework.Utils.MiniJSON.Json): MiniJSON-style
// parsing into Dictionary<string, object>, List<object>, string, long, double and bool, handed on to the
// MiniJSON stand-in, and the typed getters the game reads with.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Renromex.Framework.Utils.MiniJSON
{
    public static class Json
    {
        /// <summary>The parsed value, or null when the text is not JSON (the MiniJSON stand-in parses it).</summary>
        public static object Deserialize(string json)
        {
            return global::MiniJSON.Json.Deserialize(json);
        }

        public static int getInt(Dictionary<string, object> dict, string key)
        {
            return Convert.ToInt32(dict[key], CultureInfo.InvariantCulture);
        }

        public static float getFloat(Dictionary<string, object> dict, string key)
        {
            return Convert.ToSingle(dict[key], CultureInfo.InvariantCulture);
        }

        public static string getString(Dictionary<string, object> dict, string key)
        {
            return dict[key] == null ? null : Convert.ToString(dict[key], CultureInfo.InvariantCulture);
        }
    }
}

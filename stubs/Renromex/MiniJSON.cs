// Stand-in for the maker's framework JSON helper (Renromex.Framework.Utils.MiniJSON.Json): MiniJSON-style
// parsing into Dictionary<string, object>, List<object>, string, long, double and bool, handed on to
// Newtonsoft.Json, and the typed getters the game reads with.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renromex.Framework.Utils.MiniJSON
{
    public static class Json
    {
        /// <summary>The parsed value, or null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { return ToPlain(JToken.Parse(json)); }
            catch (JsonException) { return null; }
        }

        static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in (JObject)token) dict[p.Key] = ToPlain(p.Value);
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token) list.Add(ToPlain(item));
                    return list;
                case JTokenType.Integer: return token.Value<long>();
                case JTokenType.Float: return token.Value<double>();
                case JTokenType.Boolean: return token.Value<bool>();
                case JTokenType.Null: return null;
                default: return token.ToString();
            }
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

// Stand-in for MiniJSON (MiniJSON.Json.Deserialize): Newtonsoft.Json parses the text, which is then given back in
// MiniJSON's shapes: objects as Dictionary<string, object>, arrays as List<object>, whole numbers as long, other
// numbers as double, and strings, bools and null as such. Text that is not JSON gives null, as MiniJSON does.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
                    return dict;
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                    return (long)token;
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.Null:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}

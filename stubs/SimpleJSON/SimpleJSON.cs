// Stand-in for SimpleJSON (JSON.Parse, JSONNode, JSONClass): a thin view over Newtonsoft.Json's JToken, which does
// the parsing. As in SimpleJSON, a key that is not there gives a node that equals null, reads as "" (Value), null
// (string) and 0/false (As*); Value is a string's text or a literal's JSON text; As* parse Value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
                return JSONNode.Wrap(JToken.ReadFrom(reader));
        }
    }

    public class JSONNode
    {
        internal readonly JToken token;

        internal JSONNode(JToken token) { this.token = token; }

        internal static JSONNode Wrap(JToken token)
        {
            var obj = token as JObject;
            return obj != null ? new JSONClass(obj) : new JSONNode(token);
        }

        bool IsNull { get { return token == null || token.Type == JTokenType.Null; } }

        public virtual JSONNode this[string aKey] { get { return new JSONNode(null); } }

        public string Value
        {
            get
            {
                var value = token as JValue;
                if (value == null) return "";
                return value.Type == JTokenType.String ? (string)value.Value : value.ToString(Formatting.None);
            }
        }

        public IEnumerable<JSONNode> Children
        {
            get
            {
                if (token is JArray || token is JObject) return token.Children().Select(c => Wrap(c is JProperty p ? p.Value : c));
                return Enumerable.Empty<JSONNode>();
            }
        }

        public double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
        }
        public int AsInt { get { return (int)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }
        public bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
            }
        }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aIsNull = ReferenceEquals(a, null) || a.IsNull;
            bool bIsNull = b == null || (b is JSONNode n && n.IsNull);
            if (aIsNull && bIsNull) return true;
            return !aIsNull && a.Equals(b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return token == null ? "" : token.ToString(Formatting.None); }
    }

    public class JSONClass : JSONNode
    {
        internal JSONClass(JObject obj) : base(obj) { }

        public override JSONNode this[string aKey]
        {
            get
            {
                JToken child;
                return ((JObject)token).TryGetValue(aKey, out child) ? Wrap(child) : new JSONNode(null);
            }
        }

        public IEnumerable<string> ChildNames { get { return ((JObject)token).Properties().Select(p => p.Name).ToList(); } }
    }
}

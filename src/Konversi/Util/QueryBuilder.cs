/*
 * Builds a key=value query string joined with "&"; for example Add("userID", "u1").Add("clanID",
 * "c2") yields "userID=u1&clanID=c2". Keys and values are appended as given, and Reset clears the
 * builder for reuse.
 */
namespace Konversi.Util {
    public class QueryBuilder {

        public const string ENTRY_DELIMETER = "&";
        public const string VALUE_DELIMETER = "=";

        private string qry = string.Empty;

        public QueryBuilder() {
        }

        public QueryBuilder Add(string key, string value) {
            if (qry.Length > 0)
                qry += ENTRY_DELIMETER;

            qry += key + VALUE_DELIMETER + value;

            return this;
        }

        public void Reset() {
            this.qry = string.Empty;
        }

        public override string ToString() {
            return this.qry;
        }
    }
}

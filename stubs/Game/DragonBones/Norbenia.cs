// Stands in for the Com.Norbenia.Utils and Com.Norbenia.Events parts of the DragonBones runtime for Unity that
// are not in src/: the JSON reader (Json.Deserialize, MiniJSON-like: dictionaries, lists, long, double, string,
// bool), the n-by-n matrix behind Com.Norbenia.Geom.DBMatrix, and the event dispatcher the armature fires from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Norbenia.Utils
{
    public static class Json
    {
        /// <summary>Reads JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt; and plain values; null if it is not JSON.</summary>
        public static object Deserialize(TextReader reader)
        {
            try { return Plain(JToken.ReadFrom(new JsonTextReader(reader))); }
            catch (JsonReaderException) { return null; }
        }

        static object Plain(JToken token)
        {
            if (token is JObject) return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
            if (token is JArray) return token.Select(Plain).ToList();
            return ((JValue)token).Value;
        }
    }

    /// <summary>A rows-by-columns matrix; mat[column, row].</summary>
    public class DBMatrix
    {
        public double[,] mat;

        public DBMatrix(int rows, int cols) { mat = new double[cols, rows]; }

        public static DBMatrix operator *(DBMatrix a, DBMatrix b)
        {
            int rows = a.mat.GetLength(1), cols = b.mat.GetLength(0), n = a.mat.GetLength(0);
            var r = new DBMatrix(rows, cols);
            for (int col = 0; col < cols; col++)
                for (int row = 0; row < rows; row++)
                    for (int k = 0; k < n; k++)
                        r.mat[col, row] += a.mat[k, row] * b.mat[col, k];
            return r;
        }

        /// <summary>The inverse (Gauss-Jordan); a singular matrix gives infinities or NaN.</summary>
        public DBMatrix Invert()
        {
            int n = mat.GetLength(0);
            double[,] m = (double[,])mat.Clone();
            var r = new DBMatrix(n, n);
            for (int i = 0; i < n; i++) r.mat[i, i] = 1;
            for (int c = 0; c < n; c++)
            {
                int p = c;
                for (int i = c + 1; i < n; i++) if (Math.Abs(m[i, c]) > Math.Abs(m[p, c])) p = i;
                for (int j = 0; j < n; j++)
                {
                    double t = m[c, j]; m[c, j] = m[p, j]; m[p, j] = t;
                    t = r.mat[c, j]; r.mat[c, j] = r.mat[p, j]; r.mat[p, j] = t;
                }
                double d = m[c, c];
                for (int j = 0; j < n; j++) { m[c, j] /= d; r.mat[c, j] /= d; }
                for (int i = 0; i < n; i++)
                {
                    if (i == c) continue;
                    double f = m[i, c];
                    for (int j = 0; j < n; j++) { m[i, j] -= f * m[c, j]; r.mat[i, j] -= f * r.mat[c, j]; }
                }
            }
            return r;
        }
    }
}

namespace Com.Norbenia.Events
{
    public class DBEventDispatcher
    {
        readonly Dictionary<string, Action<DBEvent>> listeners = new Dictionary<string, Action<DBEvent>>();

        public void DispatchEvent(DBEvent e)
        {
            Action<DBEvent> a;
            e.Target = this;
            if (listeners.TryGetValue(e.EventType, out a) && a != null) a(e);
        }
    }
}

/*
 * Converts objects to and from byte arrays with .NET's BinaryFormatter.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Renromex.EldeRix
{
    public class SerialisationUtil
    {
        public SerialisationUtil()
        {
        }

        public static byte[] Serialise(object obj)
        {
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static T Deserialise<T>(byte[] data)
        {
            using (var ms = new MemoryStream())
            {
                // The input is copied into a fresh stream and rewound before reading; the final
                // cast throws InvalidCastException when the stored object is not a T.
                ms.Write(data, 0, data.Length);
                ms.Seek(0, SeekOrigin.Begin);
                var obj = new BinaryFormatter().Deserialize(ms);
                return (T)obj;
            }
        }
    }
}

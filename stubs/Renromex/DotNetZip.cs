// Stand-in for the maker's GZip helper (Renromex.DotNetZip.Compression), handed on to System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace Renromex.DotNetZip
{
    public static class Compression
    {
        public static byte[] GZipCompressBuffer(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress)) gzip.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }

        public static byte[] GZipUncompressStream(Stream input)
        {
            using (var gzip = new GZipStream(input, CompressionMode.Decompress, true))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}

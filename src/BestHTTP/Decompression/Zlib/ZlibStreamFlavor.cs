/*
 * Internal stream format tags with three consecutive values and no zero member.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }
}

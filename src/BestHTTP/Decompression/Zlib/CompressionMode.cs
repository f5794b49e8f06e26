/*
 * Chooses the direction of a zlib stream; Compress is zero and the default.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }
}

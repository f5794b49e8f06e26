/*
 * Zlib compression strategy choices; Default is zero, so it is also default(CompressionStrategy).
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}

/*
 * Zlib flush modes, ordered None through Finish as 0 to 4.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum FlushType
    {
        None = 0,
        Partial = 1,
        Sync = 2,
        Full = 3,
        Finish = 4,
    }
}

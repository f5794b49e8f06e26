/*
 * Protocol versions stored as bytes, with 2.0 through 2.2 mapped to 0 to 2.
 */
namespace BestHTTP.SignalR
{
    public enum ProtocolVersions : byte
    {
        Protocol_2_0 = 0,
        Protocol_2_1 = 1,
        Protocol_2_2 = 2,
    }
}

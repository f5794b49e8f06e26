/*
 * Protocol kinds a connection can speak; Unknown is the zero default.
 */
namespace BestHTTP
{
    public enum SupportedProtocols
    {
        Unknown = 0,
        HTTP = 1,
        WebSocket = 2,
        ServerSentEvents = 3,
    }
}

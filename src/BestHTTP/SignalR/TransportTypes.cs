/*
 * Transport choices; WebSocket is zero and therefore the default.
 */
namespace BestHTTP.SignalR
{
    public enum TransportTypes
    {
        WebSocket = 0,
        ServerSentEvents = 1,
        LongPoll = 2,
    }
}

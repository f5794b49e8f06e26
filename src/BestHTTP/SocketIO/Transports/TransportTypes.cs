/*
 * Transport kinds: Polling is zero and the default, and WebSocket is one.
 */
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        Polling = 0,
        WebSocket = 1,
    }
}

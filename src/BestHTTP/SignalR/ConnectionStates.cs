/*
 * Connection lifecycle states from Initial (0) to Closed (6); Initial is the default.
 */
namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial = 0,
        Authenticating = 1,
        Negotiating = 2,
        Connecting = 3,
        Connected = 4,
        Reconnecting = 5,
        Closed = 6,
    }
}

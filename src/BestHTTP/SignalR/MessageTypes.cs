/*
 * Kinds of server message numbered 0 to 6; KeepAlive is the default.
 */
namespace BestHTTP.SignalR
{
    public enum MessageTypes
    {
        KeepAlive = 0,
        Data = 1,
        Multiple = 2,
        Result = 3,
        Failure = 4,
        MethodCall = 5,
        Progress = 6,
    }
}

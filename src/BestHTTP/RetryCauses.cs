/*
 * Internal reasons a request may be retried; None is the zero default.
 */
namespace BestHTTP
{
    internal enum RetryCauses
    {
        None = 0,
        Reconnect = 1,
        Authenticate = 2,
        ProxyAuthenticate = 3,
    }
}

/*
 * Connection callback signatures; each one takes the connection first.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnClosedDelegate(Connection connection);

    public delegate void OnConnectedDelegate(Connection connection);

    public delegate void OnErrorDelegate(Connection connection, string error);

    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    /// <summary>
    /// The handler receives the request together with its RequestTypes kind, so one handler can
    /// treat each kind of request differently.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);

    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}

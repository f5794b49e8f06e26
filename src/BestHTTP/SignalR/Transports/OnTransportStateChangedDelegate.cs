/*
 * Transport state-change callback that receives the transport plus its old and new states.
 */
namespace BestHTTP.SignalR.Transports
{
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}

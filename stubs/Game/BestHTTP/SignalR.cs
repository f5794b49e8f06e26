// Stands in for BestHTTP's SignalR and Server-Sent Events types that the delegates and interfaces
// under src/BestHTTP name. No game file opens a SignalR connection or an event source, so they are bare.
namespace BestHTTP.SignalR
{
    public class Connection { }

    public enum TransportStates { }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public struct ClientMessage { }

    public class FailureMessage { }

    public class MethodCallMessage { }

    public class ProgressMessage { }

    public class ResultMessage { }
}

namespace BestHTTP.SignalR.Transports
{
    public class TransportBase { }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }

    public class Message { }
}

// Stand-in for the maker's chat client library Konversi, the parts src/Konversi doesn't hold: the socket a
// namespace router talks through (ISocketClient), its callbacks, the connection factory and event trigger
// interfaces. The chat server behind it is src/Renromex/Chat/Test's MockServer (see README).

namespace Konversi
{
    public delegate void OnEventCallback<T>(string eventName, Message<T> message);

    public delegate void OnErrorEventCallback(string eventName, ErrorMessage message);

    public delegate void OnTechErrorCallback(int code, string message);

    /// <summary>One namespace of a chat connection: emits events and calls back on received ones.</summary>
    public interface ISocketClient
    {
        string sessionID { get; }
        bool IsOpen { get; }
        void Close();
        /// <summary>Sends an event to the given room or user (null: the server); returns the message id.</summary>
        string Emit(string name, string to, string message);
        void On<T>(string name, OnEventCallback<T> callback);
        void OnError(string name, OnErrorEventCallback callback);
        void OnTechError(OnTechErrorCallback callback);
    }

    /// <summary>Makes and opens chat connections (no member is called through the interface).</summary>
    public interface IConnectionFactory
    {
    }
}

namespace Konversi.Events
{
    public interface IEventTrigger
    {
        void Trigger(object[] args);
    }
}

/*
 * Server messages report their type and fill themselves from decoded data through Parse.
 */
namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        MessageTypes Type { get; }
        void Parse(object data);
    }
}

/*
 * Minimal contract a protocol object exposes: a closed flag and an event pump.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }
        void HandleEvents();
    }
}

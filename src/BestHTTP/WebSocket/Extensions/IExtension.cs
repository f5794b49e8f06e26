/*
 * Contract for a WebSocket extension: it adds negotiation to the upgrade request, checks the
 * response, then adjusts frame headers and encodes or decodes payloads.
 */
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket.Extensions
{
    public interface IExtension
    {
        void AddNegotiation(HTTPRequest request);
        bool ParseNegotiation(WebSocketResponse resp);
        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);
        byte[] Encode(WebSocketFrame writer);
        byte[] Decode(byte header, byte[] data);
    }
}

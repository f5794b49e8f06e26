/*
 * Two callback shapes, each taking the socket, the packet and a params argument array.
 */
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);

    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

using System.Collections.Generic;
using Konversi;
using Renromex.Chat.Source;

namespace Renromex.Chat.Test
{
    public class MockServer : AbstractConnection
    {
        Dictionary<string, List<MockClient>> clients;

        public MockServer()
        {
            UnityEngine.Debug.Log("mock server");
            clients = new Dictionary<string, List<MockClient>>();
        }

        public override ISocketClient GetNamespace(string path)
        {
            List<MockClient> l;
            if (!clients.TryGetValue(path, out l)) 
			{
				l = new List<MockClient>();
				clients.Add(path, l);
			}

            MockClient c = new MockClient(path, this);
            l.Add(c);
            return c;
        }

        public override void SetConnectionQueryParams(KeyValuePair<string, string>[] args)
        {
        }

		private List<MockClient> GetNamespaceList (string path)
		{
			List<MockClient> l;
			if (clients.TryGetValue (path, out l)) 
			{
				return l;
			} 
			else 
			{
				l = new List<MockClient>();
				clients.Add (path, l);
				return l;
			}
		}

		/// <summary>
		/// Broadcast a specified message to all clients in the same name space except for the client who sent the message.
		/// </summary>
		/// <param name="socket">Socket of the message sender.</param>
		/// <param name="evt">Event name.</param>
		/// <param name="id">Sender ID.</param>
		/// <param name="addr">Addr. NOT impimented!</param>
		/// <param name="msg">Message.</param>
		internal void Broadcast(MockClient socket, string evt, string id, string addr, string msg)
		{
			List<MockClient> l;
			if (clients.TryGetValue(socket.nsp, out l))
			{
				foreach (MockClient c in l)
				{
					if (socket != c)
					{
						EvtRegister evts;
						if (c.listenters.TryGetValue(evt, out evts))
						{
							evts.Invoke(new object[] { id, Util.Date.Now().ToString(), socket.id, addr, msg });
						}
						else
						{
							//there is no listener to handle that message;
						}
					}
				}
			}
			else
			{
				//there is no client in that name space...
			}
		}

		internal void Broadcast(string nsp, string evt, string id, string addr, string msg)
		{
			List<MockClient> l;
			if (clients.TryGetValue(nsp, out l))
			{
				foreach (MockClient c in l)
				{
					EvtRegister evts;
					if (c.listenters.TryGetValue(evt, out evts))
					{
						evts.Invoke(new object[] { id, addr, msg });
					}
					else
					{
						//there is no listener to handle that message;
					}
				}
			}
			else
			{
				//there is no client in that name space...
			}
		}

        internal void SendError(MockClient socket, int code, string message)
        {
            EvtRegister evt;
            if (socket.listenters.TryGetValue("error", out evt))
            {
                evt.Invoke(new object[] { code, message });
            }
        }
    }
}

/*
 * Simulates socket clients against the in-process MockServer. Each MockClient stores its callbacks
 * per event name in EvtRegister entries, and Emit hands outgoing messages to the server, which
 * invokes the matching entries on the other clients of the same namespace. Technical errors go to
 * the "error" entry, which OnTechError fills and the server's SendError invokes. Close clears
 * every registration, so later broadcasts find no listener on that client.
 */
using Konversi;
using System.Collections.Generic;
using Renromex.Util;

namespace Renromex.Chat.Test
{
    /// <summary>
    /// Multicast holder for one event name; Invoke does nothing while no callback is attached.
    /// </summary>
    class EvtRegister
    {
        public event System.Action<object[]> callback;
        public void Invoke (object[] args)
        {
            if (callback != null)
            {
                callback(args);
            }
        }
    }

    public class MockClient : ISocketClient
    {
        MockServer server;

        internal string id;
        internal string nsp;

        /// <summary>
        /// Keyed by event name; On, OnError and OnTechError create the entry on first use and then
        /// add to it, so several handlers for one name all run, in order of registration.
        /// </summary>
        internal Dictionary<string, EvtRegister> listenters = new Dictionary<string, EvtRegister>();

        public MockClient(string nsp, MockServer server)
        {
            this.nsp = nsp;
            this.server = server;
            id = Yeast.Instance.next();
        }

        public string sessionID { get { return id; } }

        public bool IsOpen { get; private set; } = true;

        public void Close() { IsOpen = false; listenters.Clear(); }

        public string Emit(string name, string to, string message)
        {
            // A fresh id for each message; the server passes it on as the message id, alongside
            // this client's own id as the sender.
            string id = Yeast.Instance.next();
            // the mock keeps no history: a request for it is no room event to pass on
            if (!name.EndsWith(ClanRoomRouter.EVENT_HISTORY))
                server.Broadcast(this, name, id, to, message);
            return id;
        }

		/// <summary>
		/// Sets the response for success case.
		/// </summary>
		/// <param name="name">Name.</param>
        public void On<T>(string name, OnEventCallback<T> callback)
        {
            EvtRegister evts;
            if (!listenters.TryGetValue(name, out evts))
            {
                evts = new EvtRegister();
                listenters.Add(name, evts);
            }
            evts.callback += (object[] args) => callback(name, new Message<T>(name, args));
        }


		/// <summary>
		/// Sets the error handling response.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="callback">Callback.</param>
        public void OnError(string name, OnErrorEventCallback callback)
        {
            EvtRegister evts;
            if (!listenters.TryGetValue(name, out evts))
            {
                evts = new EvtRegister();
                listenters.Add(name, evts);
            }
            evts.callback += (object[] args) => callback(name, new ErrorMessage(name, args));
        }


        public void OnTechError(OnTechErrorCallback callback)
        {
            EvtRegister evts;
            if (!listenters.TryGetValue("error", out evts))
            {
                evts = new EvtRegister();
                listenters.Add("error", evts);
            }
            evts.callback += (object[] args) => callback((int)args[0], (string)args[1]);
        }
    }
}

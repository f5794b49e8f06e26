/*
 * Chat router with the "rooms" prefix that joins, leaves and messages rooms and sends a handshake
 * carrying the user ID. Handshakes are wired through queued onAddListeners handlers: one runs on
 * each connect, and another reruns the handshake when the server reports an error with code
 * "not_expected". SetupRouter binds join, leave, message and error events to UnityEvent triggers
 * after the base has set up the socket client.
 */
using UnityEngine;

namespace Konversi.Routers {

    public class ChatRoomRouter : AbstractNamespaceRouter {

        protected const string MPARAM_USER_ID = "userID";

        public const string API_NAME = "rooms";

        public const string DEFAULT_ROOM_ID = "lobby";

        /** server handshake event */
        public const string EVENT_HANDSHAKE = "handshake";

        /** user joined event */
        public const string EVENT_JOIN = "join";

        /** user left event */
        public const string EVENT_LEAVE = "leave";

        /** message event */
        public const string EVENT_MESSAGE = "message";

        public string linkUserID = "unknown";

        public KonversiMessageTrigger onJoin;
        public KonversiMessageTrigger onLeave;
        public KonversiMessageTrigger onMessage;
        public KonversiErrorTrigger onRouterError;

        public ChatRoomRouter() : base(API_NAME) {
            this.onJoin = new KonversiMessageTrigger();
            this.onLeave = new KonversiMessageTrigger();
            this.onMessage = new KonversiMessageTrigger();
            this.onRouterError = new KonversiErrorTrigger();

            this.onAddListeners += delegate() {
                // Once the queued handlers have run, every connect event sends a new handshake.
                onConnect.AddListener(delegate (string e, Message<string> msg) { this.Handshake(); });
                onRouterError.AddListener(delegate (string err, ErrorMessage msg) { 
                    if (msg.code == "not_expected") {
                        Debug.Log(msg.ToString());
                        this.Handshake();
                    }
                });
            };
        }

        internal override void SetupRouter (AbstractConnection connection) {
            // Must run first: it sets socketClient, which the On and OnError calls below use.
            base.SetupRouter(connection);

            this.On<string>(EVENT_JOIN, onJoin);
            this.On<string>(EVENT_LEAVE, onLeave);
            this.On<string>(EVENT_MESSAGE, onMessage);
            this.OnError(onRouterError);
        }

        public virtual void Handshake() {
            var query = new Konversi.Util.QueryBuilder();
            query.Add(MPARAM_USER_ID, linkUserID);
            Debug.Log("send handshake");

            // The payload is a query string such as "userID=unknown", and no recipient is given.
            this.Emit(EVENT_HANDSHAKE, null, query.ToString());
        }

        /// <summary>
        /// Returns the emit timestamp as a string, or null if the socket is closed; Send discards
        /// this value.
        /// </summary>
        public string SendMessageToRoom(string message, string roomID = DEFAULT_ROOM_ID) {
            return this.Emit(EVENT_MESSAGE, roomID, message);
        }

        public void Send(string message, string roomID = DEFAULT_ROOM_ID) {
            this.Emit(EVENT_MESSAGE, roomID, message);
        }

        public void JoinRoom(string roomID) {
            this.Emit(EVENT_JOIN, roomID, string.Empty);
        }

        public void LeaveRoom(string roomID) {
            this.Emit(EVENT_LEAVE, roomID, string.Empty);
        }
    }
}

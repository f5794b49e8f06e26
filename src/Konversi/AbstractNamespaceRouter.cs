/*
 * Wraps one socket.io namespace client as a Unity component. SetupRouter gets the namespace's
 * ISocketClient from an AbstractConnection. After that, every public event call goes to that
 * client with the router's ID prefix added, and incoming events become UnityEvent invocations.
 * Triggers registered by name are also kept in a dictionary, so subclasses can replay events
 * through Trigger. Subclasses add their own listeners in SetupRouter after calling the base, and
 * can queue extra setup in onAddListeners to run once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Konversi {
    public abstract class AbstractNamespaceRouter : MonoBehaviour, ISocketClient {

        /// <summary>
        /// An empty router ID means event names are used without any prefix.
        /// </summary>
        public const string DEFAULT_ROUTER_ID = "";

        public const string EVENT_ERROR = "error";
        public const string EVENT_CONNECT = "connect";
        public const string EVENT_DISCONNECT = "disconnect";

        /// <summary>
        /// Namespace requested from the connection in SetupRouter; "/" selects the root namespace.
        /// </summary>
        public string targetNamespace;

        public AbstractConnection connection {
            get; private set;
        }

        public string routerID {
            get; private set;
        }

        /// <summary>
        /// These members, like the rest of the forwarding API, need SetupRouter to have run first,
        /// since socketClient is null until then.
        /// </summary>
        public string sessionID { get { return socketClient.sessionID; } }
        public bool IsOpen      { get { return socketClient.IsOpen; } }
        public void Close()     { socketClient.Close(); }

        protected ISocketClient socketClient { get; private set; }

        private string _prefix = string.Empty;
        /// <summary>
        /// Keyed by the prefixed event ID, this holds the first trigger registered for each ID and
        /// is what Trigger looks up.
        /// </summary>
        private Dictionary<string, Events.IEventTrigger> _eventTriggers;

        public KonversiMessageTrigger onConnect;
        public KonversiMessageTrigger onDisconnect;
        public KonversiTechErrorTrigger onTechError;

        public event System.Action onAddListeners;

        public AbstractNamespaceRouter(string id = DEFAULT_ROUTER_ID) {
            routerID = id;
            targetNamespace = "/";
            // For ID "rooms" the prefix becomes "rooms:", so event "message" is sent and received
            // as "rooms:message".
            _prefix = routerID != DEFAULT_ROUTER_ID ? (routerID + ":") : string.Empty;

            _eventTriggers = new Dictionary<string, Events.IEventTrigger>();

            onConnect = new KonversiMessageTrigger();
            onDisconnect = new KonversiMessageTrigger();
            onTechError = new KonversiTechErrorTrigger();
        }

        internal virtual void SetupRouter(AbstractConnection connection) {
            this.connection = connection;
            this.socketClient = connection.GetNamespace(targetNamespace);

            RegisterDefaultEvents();
        }

        /// <summary>
        /// Runs the queued onAddListeners handlers once and then drops them, so a second call does
        /// nothing until new handlers are added.
        /// </summary>
        internal void InvokeAddListenerEvent() {
            if (onAddListeners != null) {
                onAddListeners();
                onAddListeners = null;
            }
        }

        internal virtual void TearDownRouter(AbstractConnection connection) {
            socketClient.Close();
        }

        /// <summary>
        /// Connect and disconnect are registered straight on the client without the prefix, unlike
        /// events added through On.
        /// </summary>
        private void RegisterDefaultEvents() {
            this.OnTechError(createErrorCallback(this.onTechError));

            this.RegisterForPredefinedEvent(EVENT_CONNECT, onConnect);
            this.RegisterForPredefinedEvent(EVENT_DISCONNECT, onDisconnect);
        }

        private void RegisterForPredefinedEvent(string eventID, KonversiMessageTrigger trigger) {
            var triggerListener = this.createEventListener<string>(trigger);
            this.socketClient.On<string>(eventID, delegate (string e, Message<string> msg) { triggerListener(e, msg); });
        }

        protected string ToEventID(string eventName) {
            return _prefix + eventName;
        }

        /// <summary>
        /// Only IDs registered through On with a trigger, or OnError with a trigger, can fire here;
        /// other IDs are silently ignored. args is passed on unchanged, so it must match the
        /// trigger's two arguments.
        /// </summary>
        protected void Trigger(string eventID, object[] args) {
            if (_eventTriggers.ContainsKey(eventID)) {
                _eventTriggers[eventID].Trigger(args);
            }
        }

        public void On<T>(string name, OnEventCallback<T> callback) {
            this.socketClient.On<T>(this.ToEventID(name), callback);
        }

        public void On<T>(string name, Events.IEventTrigger trigger) {
            string id = this.ToEventID(name);

            // A second trigger for the same ID is not stored, yet its socket listener is still
            // added below, so both triggers fire on live events while Trigger reaches only the
            // first.
            if (!_eventTriggers.ContainsKey(id))
                _eventTriggers.Add(id, trigger);

            this.socketClient.On<T>(id, delegate (string e, Message<T> msg) {
                trigger.Trigger(new object[] { e, msg });
            });
        }

        public void OnError(Events.IEventTrigger trigger) {
            string id = this.ToEventID(EVENT_ERROR);

            if (!_eventTriggers.ContainsKey(id))
                _eventTriggers.Add(id, trigger);

            this.socketClient.OnError(id, delegate (string e, ErrorMessage msg) {
                trigger.Trigger(new object[] { e, msg });
            });
        }

        /// <summary>
        /// Routes to the prefixed "error" event, while the overload below takes the name as given
        /// without a prefix.
        /// </summary>
        public void OnError(OnErrorEventCallback callback) {
            this.OnError(this.ToEventID(EVENT_ERROR), callback);
        }

        public void OnError(string name, OnErrorEventCallback callback) {
            this.socketClient.OnError(name, callback);
        }

        /// <summary>
        /// Tech errors come from the socket itself and are not prefixed.
        /// </summary>
        public void OnTechError(OnTechErrorCallback callback) {
            this.socketClient.OnTechError(callback);
        }

        /// <summary>
        /// Returns whatever the client returns, which may be null when the socket is closed.
        /// </summary>
        public string Emit(string name, string to, string message) {
            return this.socketClient.Emit(this.ToEventID(name), to, message);
        }

        /** creates a callback function that triggers a unity event */
        protected OnEventCallback<T> createEventListener<T>(Events.IEventTrigger trigger) {
            return delegate (string e, Message<T> msg) {
                trigger.Trigger(new object[] { e, msg });
            };
        }

        /** creates a callback function that triggers a unity event */
        protected OnTechErrorCallback createErrorCallback(KonversiTechErrorTrigger listener) {
            return delegate (int code, string message) {
                listener.Invoke(code, message);
            };
        }
    }
}

/*
 * Unity-side entry point that picks a connection factory by name and hands it the server settings
 * and routers. ConnectionManager forwards its Start, open, close and reconnect calls to the
 * Connection. On first use, the Connection creates the factory by reflection from the types found
 * by ListedFactoryAttribute, copies host, port, path and routers into it, and calls its Init.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using Konversi;
using Renromex.Chat.Implementations.BestHTTP;
using Renromex.Chat.Source;
using UnityEngine;

namespace Renromex.Chat {
    [Serializable]
    public class Connection {

        [SerializeField]
        public AbstractConnectionFactory implementation;

        public string host;
        public string port;
        public string path;

        [HideInInspector]
        public string factoryName;

        [HideInInspector]
        public string[] keys;

        [HideInInspector]
        public int index;

        public ListedFactoryDictionary types;

        /// <summary>
        /// Does nothing unless InstantiateFactory creates a new factory, so a factory that is
        /// already set is neither configured nor initialised here, and later calls do nothing.
        /// </summary>
        internal void OnStart(AbstractNamespaceRouter[] routers) {
            if (this.InstantiateFactory()) {

                // Reached when the named type is not an AbstractConnectionFactory, since the
                // as-cast then leaves it null.
                if (this.implementation == null)
                    throw new Exception("NK Chat implementation is not assigned.");

                this.implementation.host = this.host;
                this.implementation.port = this.port;
                this.implementation.path = this.path;

                // The factory gets its own copy of the array, so later changes to the manager's
                // routers array do not reach it.
                var routersArray = new AbstractNamespaceRouter[routers.Length];
                this.implementation.routers = routersArray;
                Array.Copy(routers, routersArray, routers.Length);

                this.implementation.Init();
            }
        }

        private bool InstantiateFactory() {
            bool shouldLoadFactory = this.implementation == null && this.factoryName != null;

            if (!shouldLoadFactory)
                return false;

            Type type;
            var dictionary = this.GetFactoryDictionary();
            
            if (dictionary.TryGetValue(this.factoryName, out type)) {
                object instance = Activator.CreateInstance(type);
                implementation = instance as AbstractConnectionFactory;
                return true;
            }

            return false;
        }

        public ListedFactoryDictionary GetFactoryDictionary() {
            // Built lazily and rebuilt when empty; keys mirrors the dictionary's names.
            if (this.types == null || this.types.Count <= 0) {
                this.types = ListedFactoryAttribute.GetAllConnectionFactories();
                this.keys = new string[this.types.Count];
                this.types.Keys.CopyTo(this.keys, 0);
            }

            return this.types;
        }
    }

    [ListedFactory(null)]
    public class ConnectionManager : MonoBehaviour, IConnectionFactory {

        [SerializeField]
        public Connection connection;

        public AbstractNamespaceRouter[] routers;

        public AbstractConnection GetConnectionInstance() {
            return this.connection.implementation.GetConnectionInstance();
        }

        public void Start() {
            this.Init();    
        }

        public void Init() {
            this.connection.OnStart(this.routers);
        }

        public void OpenConnection() {
            // Init runs first so a factory is created if Start has not done so; once the factory
            // exists, the call changes nothing.
            this.Init();
            this.connection.implementation.OpenConnection();
        }

        public void CloseConnection() {
            this.connection.implementation.CloseConnection();
        }

        public void Reconnect() {
            this.CloseConnection();
            this.OpenConnection();
        }
    }
}

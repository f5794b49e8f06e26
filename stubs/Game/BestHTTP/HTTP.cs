// Stands in for BestHTTP's core (HTTPManager, HTTPUpdateDelegator, and the HTTPRequest, HTTPResponse and
// ConnectionBase types the delegates in src/BestHTTP name). No game file sends a BestHTTP request, so the request
// types are bare; the manager's update object drives the heartbeats of open socket.io connections each frame.
using System;
using System.Collections.Generic;
using BestHTTP.Extensions;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest { }

    public class HTTPResponse { }

    public class ConnectionBase { }

    public static class HTTPManager
    {
        internal static readonly List<IHeartbeat> Heartbeats = new List<IHeartbeat>();
        static DateTime lastUpdate = DateTime.UtcNow;

        /// <summary>Makes the update object that ticks the manager each frame.</summary>
        public static void Setup() { HTTPUpdateDelegator.CheckInstance(); }

        internal static void OnUpdate()
        {
            DateTime now = DateTime.UtcNow;
            TimeSpan dif = now - lastUpdate;
            lastUpdate = now;
            foreach (IHeartbeat h in Heartbeats.ToArray()) h.OnHeartbeatUpdate(dif);
        }
    }

    public class HTTPUpdateDelegator : MonoBehaviour
    {
        public static HTTPUpdateDelegator Instance { get; private set; }

        public static void CheckInstance()
        {
            if (Instance == null) Instance = new GameObject("HTTP Update Delegator").AddComponent<HTTPUpdateDelegator>();
        }

        void Update() { HTTPManager.OnUpdate(); }
    }
}

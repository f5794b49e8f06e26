/*
 * Supplies the chat connection for tests: every call to GetConnectionInstance returns one lazily
 * created MockServer, so all clients share a single namespace registry.
 */
using UnityEngine;
using Konversi;
using Renromex.Framework;
using Renromex.Framework.Utils;
using Renromex.Chat.Source;

namespace Renromex.Chat.Test
{
    [ListedFactory(typeof(MockServerFactory))]
    public class MockServerFactory : AbstractConnectionFactory
    {
        static MockServer Instance;
        //in the case of a NKMock, return a singleton
        public override AbstractConnection GetConnectionInstance()
        {
            if (Instance == null)
                Instance = new MockServer();
            return Instance;
        }
    }
}

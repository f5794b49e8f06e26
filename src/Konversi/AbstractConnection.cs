/*
 * A connection is the list of its namespace routers. Open sets up each router on this connection,
 * then has it add listeners, in list order; Close tears each down.
 */
using System.Collections.Generic;
using Konversi;

namespace Konversi
{
    public abstract class AbstractConnection : List<AbstractNamespaceRouter>
    {

        public abstract ISocketClient GetNamespace(string path);


        public abstract void SetConnectionQueryParams(params KeyValuePair<string, string>[] args);

        
        public virtual void Open()
        {
			foreach (var ns in this)
			{
				ns.SetupRouter(this);
                ns.InvokeAddListenerEvent();
			}
		}

		public virtual void Close()
		{
			foreach (var ns in this)
            {
                ns.TearDownRouter(this);
			}
		}
	}
}

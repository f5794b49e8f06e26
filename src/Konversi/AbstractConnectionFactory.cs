/*
 * Builds a connection from the set host, path, port and routers. Init moves the routers into the
 * connection from GetConnectionInstance. The open and close methods fetch that connection again on
 * each call, so they reach Init's routers only if it returns the same instance.
 */
using Konversi;
using Konversi.Methods;

namespace Konversi
{
	public abstract class AbstractConnectionFactory :
		IConnectionFactory {
		public string host;
		public string path;
		public string port;
		public AbstractNamespaceRouter[] routers;
		
		public AbstractConnectionFactory() {
			routers = new AbstractNamespaceRouter[0];
		}
		
		public void Init() {
			
			AbstractConnection connection = this.GetConnectionInstance();
			foreach(var router in routers) {
				connection.Add(router);
			}
			// Sets the entries to null but keeps the array length.
			System.Array.Clear(this.routers, 0, this.routers.Length);
		}
		
		public abstract AbstractConnection GetConnectionInstance();
		
		public virtual void OpenConnection() {
			AbstractConnection instance = this.GetConnectionInstance();
			instance.Open();
		}
		
		public virtual void CloseConnection() {
			AbstractConnection instance = this.GetConnectionInstance();
			instance.Close();
		}
	}
}

// Stands in for XenAPI (the XenServer C# SDK): virtual network interfaces of the in-memory XenServer of XenServer.cs.
namespace XenAPI
{
	/// <summary>
	/// A virtual network interface that joins a VM to a network.
	/// </summary>
	public class VIF
	{
		#region Public Fields
		public XenRef<Network> network;
		public string MAC;
		public long MTU;
		public XenRef<VM> VM;
		public string device;
		#endregion

		/// <summary>
		/// Creates the interface of the record's VM on the record's network.
		/// </summary>
		public static XenRef<VIF> create(Session session, VIF record)
		{
			XenServer server = session.Server;
			lock (server)
			{
				server.Get<VM>(record.VM);
				server.Get<Network>(record.network);
				return server.Add((VIF)record.MemberwiseClone());
			}
		}

		public static void destroy(Session session, string _vif)
		{
			session.Server.Remove<VIF>(_vif);
		}
	}
}

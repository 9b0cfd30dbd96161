// Stands in for XenAPI (the XenServer C# SDK): the host, its CPUs and metrics, and the networks of the
// in-memory XenServer of XenServer.cs.
using System.Collections.Generic;

namespace XenAPI
{
	/// <summary>
	/// The physical host of the server.
	/// </summary>
	public class Host
	{
		public static List<XenRef<Host>> get_all(Session session)
		{
			return session.Server.All<Host>(null);
		}

		public static string get_uuid(Session session, string _host)
		{
			return session.Server.Uuid<Host>(_host);
		}
	}

	/// <summary>
	/// A CPU of the host.
	/// </summary>
	public class Host_cpu
	{
		public static List<XenRef<Host_cpu>> get_all(Session session)
		{
			return session.Server.All<Host_cpu>(null);
		}
	}

	/// <summary>
	/// The measured facts of the host.
	/// </summary>
	public class Host_metrics
	{
		internal long memory_total;

		public static List<XenRef<Host_metrics>> get_all(Session session)
		{
			return session.Server.All<Host_metrics>(null);
		}

		public static long get_memory_total(Session session, string _host_metrics)
		{
			return session.Server.Get<Host_metrics>(_host_metrics).memory_total;
		}
	}

	/// <summary>
	/// A network of the server.
	/// </summary>
	public class Network
	{
		internal string name_label;

		public static List<XenRef<Network>> get_all(Session session)
		{
			return session.Server.All<Network>(null);
		}

		public static List<XenRef<Network>> get_by_name_label(Session session, string _label)
		{
			return session.Server.All<Network>(network => network.name_label == _label);
		}

		public static string get_name_label(Session session, string _network)
		{
			return session.Server.Get<Network>(_network).name_label;
		}
	}
}

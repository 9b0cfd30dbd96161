// Stands in for XenAPI (the XenServer C# SDK): storage repositories of the in-memory XenServer of XenServer.cs.
using System.Collections.Generic;

namespace XenAPI
{
	/// <summary>
	/// A storage repository of the server; its used space is the size of its VDIs.
	/// </summary>
	public class SR
	{
		internal string name_label;
		internal string type;
		internal long physical_size;
		internal List<storage_operations> allowed_operations = new List<storage_operations>();

		public static List<XenRef<SR>> get_all(Session session)
		{
			return session.Server.All<SR>(null);
		}

		public static List<XenRef<SR>> get_by_name_label(Session session, string _label)
		{
			return session.Server.All<SR>(sr => sr.name_label == _label);
		}

		public static string get_type(Session session, string _sr)
		{
			return session.Server.Get<SR>(_sr).type;
		}

		public static string get_uuid(Session session, string _sr)
		{
			return session.Server.Uuid<SR>(_sr);
		}

		public static string get_name_label(Session session, string _sr)
		{
			return session.Server.Get<SR>(_sr).name_label;
		}

		public static long get_physical_size(Session session, string _sr)
		{
			return session.Server.Get<SR>(_sr).physical_size;
		}

		public static long get_physical_utilisation(Session session, string _sr)
		{
			XenServer server = session.Server;
			server.Get<SR>(_sr);
			long used = 0;
			foreach (XenRef<VDI> vdi in server.All<VDI>(v => (string)v.SR == _sr))
			{
				used += server.Get<VDI>(vdi).virtual_size;
			}
			return used;
		}

		public static List<storage_operations> get_allowed_operations(Session session, string _sr)
		{
			return new List<storage_operations>(session.Server.Get<SR>(_sr).allowed_operations);
		}
	}
}

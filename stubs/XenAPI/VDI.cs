// Stands in for XenAPI (the XenServer C# SDK): virtual disk images of the in-memory XenServer of XenServer.cs.
using System.Collections.Generic;

namespace XenAPI
{
	/// <summary>
	/// A virtual disk image on a storage repository.
	/// </summary>
	public class VDI
	{
		#region Public Fields
		public string name_label;
		public string name_description;
		public long virtual_size;
		public XenRef<SR> SR;
		public bool sharable;
		public bool read_only;
		#endregion

		/// <summary>
		/// Creates the disk on the record's SR, where the SR takes new disks and has the room.
		/// </summary>
		public static XenRef<VDI> create(Session session, VDI record)
		{
			XenServer server = session.Server;
			lock (server)
			{
				SR sr = server.Get<SR>(record.SR);
				if (!sr.allowed_operations.Contains(storage_operations.vdi_create))
				{
					throw new Failure("OPERATION_NOT_ALLOWED", "SR " + sr.name_label + " does not take new VDIs");
				}
				if (record.virtual_size > sr.physical_size - XenAPI.SR.get_physical_utilisation(session, record.SR))
				{
					throw new Failure("SR_BACKEND_FAILURE_44", "", "There is insufficient space");
				}
				return server.Add((VDI)record.MemberwiseClone());
			}
		}

		/// <summary>
		/// Destroys a disk that no plugged VBD uses.
		/// </summary>
		public static void destroy(Session session, string _vdi)
		{
			XenServer server = session.Server;
			lock (server)
			{
				foreach (XenRef<VBD> vbd in get_VBDs(session, _vdi))
				{
					if (server.Get<VBD>(vbd).currently_attached)
					{
						throw new Failure("VDI_IN_USE", _vdi, "destroy");
					}
				}
				server.Remove<VDI>(_vdi);
			}
		}

		public static XenRef<VDI> get_by_uuid(Session session, string _uuid)
		{
			return session.Server.ByUuid<VDI>(_uuid);
		}

		public static string get_uuid(Session session, string _vdi)
		{
			return session.Server.Uuid<VDI>(_vdi);
		}

		public static string get_name_label(Session session, string _vdi)
		{
			return session.Server.Get<VDI>(_vdi).name_label;
		}

		public static List<XenRef<VBD>> get_VBDs(Session session, string _vdi)
		{
			session.Server.Get<VDI>(_vdi);
			return session.Server.All<VBD>(vbd => (string)vbd.VDI == _vdi);
		}
	}
}

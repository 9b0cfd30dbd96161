// Stands in for XenAPI (the XenServer C# SDK): virtual block devices of the in-memory XenServer of XenServer.cs.
namespace XenAPI
{
	/// <summary>
	/// A virtual block device: the slot that joins a VDI (or an empty CD drive) to a VM.
	/// </summary>
	public class VBD
	{
		#region Public Fields
		public XenRef<VM> VM;
		public XenRef<VDI> VDI;
		public bool bootable;
		public bool empty;
		public string device;
		public string userdevice;
		public vbd_type type;
		public vbd_mode mode;
		#endregion

		internal bool currently_attached;

		/// <summary>
		/// Creates an unplugged VBD of the record's VM and VDI (no VDI: an empty drive).
		/// </summary>
		public static XenRef<VBD> create(Session session, VBD record)
		{
			XenServer server = session.Server;
			lock (server)
			{
				server.Get<VM>(record.VM);
				if (record.VDI != null)
				{
					server.Get<VDI>(record.VDI);
				}
				VBD vbd = (VBD)record.MemberwiseClone();
				vbd.currently_attached = false;
				return server.Add(vbd);
			}
		}

		/// <summary>
		/// Destroys an unplugged VBD.
		/// </summary>
		public static void destroy(Session session, string _vbd)
		{
			XenServer server = session.Server;
			lock (server)
			{
				if (server.Get<VBD>(_vbd).currently_attached)
				{
					throw new Failure("OPERATION_NOT_ALLOWED", "VBD " + _vbd + " is currently attached");
				}
				server.Remove<VBD>(_vbd);
			}
		}

		/// <summary>
		/// Hot-plugs the VBD into its running VM.
		/// </summary>
		public static void plug(Session session, string _vbd)
		{
			XenServer server = session.Server;
			lock (server)
			{
				VBD vbd = server.Get<VBD>(_vbd);
				XenAPI.VM.Check(server, vbd.VM, vm_power_state.Running);
				if (vbd.currently_attached)
				{
					throw new Failure("DEVICE_ALREADY_ATTACHED", _vbd);
				}
				vbd.currently_attached = true;
			}
		}

		/// <summary>
		/// Unplugs the VBD from its VM.
		/// </summary>
		public static void unplug(Session session, string _vbd)
		{
			XenServer server = session.Server;
			lock (server)
			{
				VBD vbd = server.Get<VBD>(_vbd);
				if (!vbd.currently_attached)
				{
					throw new Failure("DEVICE_ALREADY_DETACHED", _vbd);
				}
				vbd.currently_attached = false;
			}
		}

		public static XenRef<VDI> get_VDI(Session session, string _vbd)
		{
			return session.Server.Get<VBD>(_vbd).VDI ?? new XenRef<VDI>("OpaqueRef:NULL");
		}

		public static XenRef<VM> get_VM(Session session, string _vbd)
		{
			return session.Server.Get<VBD>(_vbd).VM;
		}

		public static XenRef<VBD> get_by_uuid(Session session, string _uuid)
		{
			return session.Server.ByUuid<VBD>(_uuid);
		}

		public static string get_uuid(Session session, string _vbd)
		{
			return session.Server.Uuid<VBD>(_vbd);
		}

		public static string get_device(Session session, string _vbd)
		{
			return session.Server.Get<VBD>(_vbd).device ?? "";
		}

		public static bool get_empty(Session session, string _vbd)
		{
			return session.Server.Get<VBD>(_vbd).empty;
		}

		public static bool get_currently_attached(Session session, string _vbd)
		{
			return session.Server.Get<VBD>(_vbd).currently_attached;
		}
	}
}

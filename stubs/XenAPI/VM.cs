// Stands in for XenAPI (the XenServer C# SDK): virtual machines of the in-memory XenServer of XenServer.cs.
using System.Collections.Generic;

namespace XenAPI
{
	/// <summary>
	/// A virtual machine: the record that VM.create takes, and the calls on the VMs of the server.
	/// </summary>
	public class VM
	{
		#region Public Fields
		public string name_label;
		public long user_version;
		public bool is_a_template;
		public string HVM_boot_policy;
		public Dictionary<string, string> HVM_boot_params;
		public Dictionary<string, string> platform;
		public long memory_static_min;
		public long memory_static_max;
		public long memory_dynamic_min;
		public long memory_dynamic_max;
		public long VCPUs_max;
		public long VCPUs_at_startup;
		public Dictionary<string, string> VCPUs_params;
		public on_normal_exit actions_after_shutdown;
		public on_normal_exit actions_after_reboot;
		public on_crash_behaviour actions_after_crash;
		public string PV_bootloader;
		public string PV_bootloader_args;
		public string PV_kernel;
		public string PV_ramdisk;
		public string PV_args;
		public string PCI_bus;
		#endregion

		internal vm_power_state power_state;

		/// <summary>
		/// Creates a halted VM from the record.
		/// </summary>
		public static XenRef<VM> create(Session session, VM record)
		{
			VM vm = (VM)record.MemberwiseClone();
			vm.power_state = vm_power_state.Halted;
			return session.Server.Add(vm);
		}

		/// <summary>
		/// Destroys a halted VM with its VBDs and VIFs (not its VDIs).
		/// </summary>
		public static void destroy(Session session, string _vm)
		{
			XenServer server = session.Server;
			lock (server)
			{
				Check(server, _vm, vm_power_state.Halted);
				foreach (XenRef<VBD> vbd in get_VBDs(session, _vm))
				{
					server.Remove<VBD>(vbd);
				}
				foreach (XenRef<VIF> vif in get_VIFs(session, _vm))
				{
					server.Remove<VIF>(vif);
				}
				server.Remove<VM>(_vm);
			}
		}

		/// <summary>
		/// Starts a halted VM, paused or running, and plugs its VBDs.
		/// </summary>
		public static void start(Session session, string _vm, bool start_paused, bool force)
		{
			XenServer server = session.Server;
			lock (server)
			{
				Check(server, _vm, vm_power_state.Halted).power_state = start_paused ? vm_power_state.Paused : vm_power_state.Running;
				foreach (XenRef<VBD> vbd in get_VBDs(session, _vm))
				{
					server.Get<VBD>(vbd).currently_attached = true;
				}
			}
		}

		/// <summary>
		/// Lets a paused VM run.
		/// </summary>
		public static void unpause(Session session, string _vm)
		{
			XenServer server = session.Server;
			lock (server)
			{
				Check(server, _vm, vm_power_state.Paused).power_state = vm_power_state.Running;
			}
		}

		/// <summary>
		/// Stops a running or paused VM at once; its VBDs are unplugged.
		/// </summary>
		public static void hard_shutdown(Session session, string _vm)
		{
			XenServer server = session.Server;
			lock (server)
			{
				VM vm = server.Get<VM>(_vm);
				if (vm.power_state == vm_power_state.Halted)
				{
					Check(server, _vm, vm_power_state.Running);
				}
				vm.power_state = vm_power_state.Halted;
				foreach (XenRef<VBD> vbd in get_VBDs(session, _vm))
				{
					server.Get<VBD>(vbd).currently_attached = false;
				}
			}
		}

		public static List<XenRef<VM>> get_by_name_label(Session session, string _label)
		{
			return session.Server.All<VM>(vm => vm.name_label == _label);
		}

		public static List<XenRef<VBD>> get_VBDs(Session session, string _vm)
		{
			session.Server.Get<VM>(_vm);
			return session.Server.All<VBD>(vbd => (string)vbd.VM == _vm);
		}

		public static List<XenRef<VIF>> get_VIFs(Session session, string _vm)
		{
			session.Server.Get<VM>(_vm);
			return session.Server.All<VIF>(vif => (string)vif.VM == _vm);
		}

		public static string get_uuid(Session session, string _vm)
		{
			return session.Server.Uuid<VM>(_vm);
		}

		public static string get_name_label(Session session, string _vm)
		{
			return session.Server.Get<VM>(_vm).name_label;
		}

		public static vm_power_state get_power_state(Session session, string _vm)
		{
			return session.Server.Get<VM>(_vm).power_state;
		}

		/// <summary>
		/// The VM of the reference when it is in the given power state; VM_BAD_POWER_STATE otherwise.
		/// </summary>
		internal static VM Check(XenServer server, string _vm, vm_power_state expected)
		{
			VM vm = server.Get<VM>(_vm);
			if (vm.power_state != expected)
			{
				throw new Failure("VM_BAD_POWER_STATE", _vm, expected.ToString(), vm.power_state.ToString());
			}
			return vm;
		}
	}
}

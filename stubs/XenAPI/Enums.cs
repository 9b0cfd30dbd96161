// Stands in for XenAPI (the XenServer C# SDK): the enumerations that the callers use.
namespace XenAPI
{
	public enum vm_power_state { Halted, Paused, Running }

	public enum vbd_type { CD, Disk }

	public enum vbd_mode { RO, RW }

	public enum on_normal_exit { destroy, restart }

	public enum on_crash_behaviour { restart }

	public enum storage_operations { vdi_create }
}

using System.IO;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;

namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	/// <summary>
	/// The commands that the client sends to the PPSD daemon of the virtual appliance, one session per target virtual machine.
	/// </summary>
	internal interface IPpsdProtocol
	{
		void PpsdOpen(MigrationTask task, Stream oStream);
		void PpsdClose(string sid, bool clearVM);
		VirtualDisk PpsdReserveVd(string sid, string datastore, string nameLabel, int devNumber, long virtual_size, string vaUuid);
		void PpsdReleaseVd(string sid, string uuidVbd, string uuidVdi);
		void PpsdStartGrab(string sid);
		void PpsdGrabCompleted(string sid, string descriptor);
		void PpsdStartProcessing(string sid);
		void PpsdProgressTicker(string sid);
		void PpsdCancel(string sid, bool clearVM);
	}
}

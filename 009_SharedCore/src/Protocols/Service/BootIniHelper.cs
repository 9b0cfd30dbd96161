using System.Text;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.SharedCore.Protocols.Service
{
	/// <summary>
	/// Builds the boot.ini that starts the migrated systems of a task on the virtual machine.
	/// </summary>
	public static class BootIniHelper
	{
		/// <summary>
		/// The file name of the boot loader's settings.
		/// </summary>
		public static readonly string BootIniName = "boot.ini";

		/// <summary>
		/// Builds the boot.ini of the task's target: one entry for each system migrated, in the order of the
		/// task's volumes; the first one starts by default.
		/// </summary>
		/// <param name="task">The migration task.</param>
		/// <returns>The boot.ini text.</returns>
		public static string BuildBootIni(MigrationTask task)
		{
			StringBuilder systems = new StringBuilder();
			string defaultSystem = null;
			LogicalDisksList disks = task.DisksForMigration;

			// index counts all migrated volumes, not only system volumes, so each keeps its
			// position in the task.
			for (int index = 0; index < disks.Count; index++)
			{
				LogicalDisk disk = disks[index];
				if (task.DisksForOsMigration.FindLogicalDisk(disk.Name) == null)
					continue;

				// Separate image files make one virtual disk each; else the volumes are the partitions of one disk.
				string arcPath = string.Format(@"multi(0)disk(0)rdisk({0})partition({1})\{2}",
					task.SeparateImageFiles ? index : 0, task.SeparateImageFiles ? 1 : index + 1, disk.OsInfo.WindowsFolder);
				// E.g. the third volume gives rdisk(0)partition(3) in one image file, and
				// rdisk(2)partition(1) with separate files. The first system found becomes the
				// default.
				if (defaultSystem == null)
					defaultSystem = arcPath;
				systems.AppendFormat("{0}=\"{1}\" {2}\r\n", arcPath, Translator.GetString(disk.OsInfo.Version),
					string.IsNullOrEmpty(disk.OsInfo.BootParams) ? "/fastdetect" : disk.OsInfo.BootParams);
			}

			// With no system volume, default is left empty and the [operating systems] section has
			// no entries.
			return string.Format("[boot loader]\r\ntimeout=30\r\ndefault={0}\r\n[operating systems]\r\n{1}", defaultSystem, systems);
		}
	}
}

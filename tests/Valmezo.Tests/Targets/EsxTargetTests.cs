using System;
using System.Collections.Generic;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.ESX;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using VimApi;
using Xunit;

namespace Valmezo.Tests.Targets
{
	/// <summary>
	/// The ESX target as the client's task checks and migration use it: EsxApi reads the host, VMConfigSpecManager
	/// makes the target VM of a task with two disks, EsxVirtualAppliance plugs a disk into the virtual appliance
	/// and lets it go. The appliance's shell is the test SSH host, which refuses the appliance's root log-on, so its
	/// SCSI rescans and deletes are logged as failed and the ESX side goes on. Each test has an ESX host of its own.
	/// </summary>
	public class EsxTargetTests
	{
		private readonly ServerInfo server = new ServerInfo
		{
			Address = "esx-" + Guid.NewGuid().ToString("N").Substring(0, 8),
			EsxRootPassword = Environment.GetEnvironmentVariable("VALMEZO_ESX_PASSWORD") ?? "vmware",
			UseVa = true, VaVmName = "va", DisksCount = 1,
			VaAddress = TestHost.Address, VaRootPassword = TestHost.Password, SSHPort = TestHost.Port
		};

		private MigrationTask NewTask()
		{
			PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList() };
			LogicalDisk system = new LogicalDisk("C:") { FileSystem = "NTFS", Size = 40L << 30, Migrate = true, ContainsOs = true, VirtualPhysicalDriveIndex = 0 };
			system.OsInfo.Version = OsVersion.Win2K3;
			disk.LogicalDisks.Add(system);
			disk.LogicalDisks.Add(new LogicalDisk("D:") { FileSystem = "NTFS", Size = 100L << 30, Migrate = true, Index = 1, VirtualPhysicalDriveIndex = 1 });
			TaskProfile profile = new TaskProfile(true) { SeparateImageFiles = true };
			profile.VmOptions.RamCount = 1024;
			profile.VmOptions.CpuCount = 2;
			MigrationTask task = new MigrationTask(MigrationMode.Manual) { TaskProfile = profile, TargetVMName = "target", TargetFolder = "/vmfs/volumes/datastore1/" };
			task.SourceServer = new InvComputer(TestHost.Address) { PhysicalDisks = new PhysicalDisksList { disk } };
			task.TargetType = MigrationTask.TargetTypeCodes.ESXServer;
			task.EsxServer = server;
			task.X2VMigrationOptions.VmType = VmType.Vmware;
			task.X2VMigrationOptions.AdapterType = AdapterType.Lsi;
			return task;
		}

		private static VirtualDeviceConfigSpec Add(VirtualDevice device, bool create)
		{
			return new VirtualDeviceConfigSpec { operation = VirtualDeviceConfigSpecOperation.add, operationSpecified = true, device = device, fileOperation = VirtualDeviceConfigSpecFileOperation.create, fileOperationSpecified = create };
		}

		private static VirtualDisk Disk(int controller, string file)
		{
			return new VirtualDisk { controllerKey = controller, controllerKeySpecified = true, capacityInKB = 1024, backing = new VirtualDiskFlatVer2BackingInfo { fileName = file, diskMode = "persistent" } };
		}

		/// <summary>
		/// The appliance: its own disk on SCSI bus 0, and the task's two disks on bus 1 as the capture left them.
		/// </summary>
		private void CreateAppliance(ESXController esx, params string[] targetDisks)
		{
			List<VirtualDeviceConfigSpec> devices = new List<VirtualDeviceConfigSpec>();
			devices.Add(Add(new VirtualBusLogicController { key = 1, busNumber = 0 }, false));
			devices.Add(Add(new VirtualLsiLogicController { key = 2, busNumber = 1 }, false));
			devices.Add(Add(Disk(1, "[datastore1] va/va.vmdk"), true));
			foreach (string file in targetDisks)
			{
				devices.Add(Add(Disk(2, "[datastore1] target/" + file), true));
			}
			esx.createVM(new VirtualMachineConfigSpec { name = server.VaVmName, files = new VirtualMachineFileInfo { vmPathName = "[datastore1] va/" }, deviceChange = devices.ToArray() }, true);
		}

		private ESXController Connect()
		{
			ESXController esx = new ESXController();
			Assert.True(esx.connect("test", "https://" + server.Address + "/sdk", "root", server.EsxRootPassword), esx.GetLastError());
			return esx;
		}

		[Fact]
		public void CreatesTheTargetVmAndPlugsItsDiskIntoTheAppliance()
		{
			EsxApi api = new EsxApi();
			Assert.True(api.UpdateEsxSockets(server) && server.CpuCount > 0);
			Assert.True(api.GetEsxLogicalCpus(server) >= server.CpuCount);
			Assert.True(api.GetEsxServerTotalMemory(server) > 0);
			Assert.Contains("VM Network", api.GetVSwitches(server).ToArray());
			MigrationTask task = NewTask();
			string[] files = { System.IO.Path.GetFileName(task.GetTargetImageFileName(0, false)), System.IO.Path.GetFileName(task.GetTargetImageFileName(1, false)) };
			ESXController esx = Connect();
			CreateAppliance(esx, files);
			Assert.True(api.UpdateEsxUuid(server));
			Assert.Equal(esx.GetVmUuid("va"), server.VaUuid);
			Assert.True(EsxVirtualAppliance.CheckVMName("va", server));

			// After the capture the disks leave the appliance and the target VM takes them.
			Assert.True(api.UnplugDiskByName("va", files[0], server, true) && api.UnplugDiskByName("va", files[1], server, true));
			KeyValuePair<string, string> created = esx.createVM(VMConfigSpecManager.createVmConfigSpec(task, esx, true), true);
			EsxVirtualAppliance va = new EsxVirtualAppliance(server);
			Assert.Equal("target", va.FindVmNameByUuid(created.Key));
			Assert.Equal(2, esx.GetVmDisksCount("target"));

			va.PrepareDiskForMount("va", "datastore1", task.GetTargetImageFileName(1, false), AdapterType.Lsi);
			Assert.Equal(new KeyValuePair<int, int>(0, 1), esx.GetDiskScsiBusNumFromName("va", files[1]));
			va.UnplugDiskByName("va", AdapterType.Lsi, files[1], server.DisksCount);
			Assert.Equal(1, esx.GetVmDisksCount("va"));

			Assert.True(api.OverwritingVM(task.GetTargetImageFileName(0, false), "target", server));
			Assert.False(api.IsVmExists("target", server));
			Assert.False(va.CheckFileExists("/vmfs/volumes/datastore1/", task.GetTargetImageFileName(0, false)));
			esx.disconect();
		}

		[Fact]
		public void WrongPasswordOrMissingDatastore()
		{
			ServerInfo wrong = (ServerInfo)server.Clone();
			wrong.EsxRootPassword += "-wrong";
			EsxApi api = new EsxApi();
			Assert.False(api.IsEsx(wrong));
			Assert.False(api.UpdateEsxUuid(wrong));
			Assert.Equal("", wrong.UniqueId);
			Assert.False(EsxVirtualAppliance.CheckVMName("va", wrong));

			MigrationTask task = NewTask();
			task.TargetFolder = "/vmfs/volumes/nostore/";
			ESXController esx = Connect();
			Assert.Null(esx.createVM(VMConfigSpecManager.createVmConfigSpec(task, esx, true), true).Key);
			Assert.False(api.IsVmExists("target", server));
		}
	}
}

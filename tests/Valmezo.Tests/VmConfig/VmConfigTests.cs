/*
 * Checks that a virtual machine built by VmCreator for a migration task can be read back from its
 * descriptor, or found on its Xen or ESX host. Each test builds a task with NewTask, using this
 * instance's temporary folder and random VM name. It then runs VmCreator.CreateVm and either
 * parses the written file through VirtualMachine or queries the host's API. xUnit creates a new
 * instance for each test, so the constructor and Dispose set up and remove a separate folder every
 * time. The host tests read their address and password from environment variables, with fallbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.ESX;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration;
using Dravelin.SharedCore.VirtualMachineConfiguration.Adapters;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using Dravelin.SharedCore.VirtualMachineConfiguration.Store;
using Dravelin.SharedCore.Xen;
using XenAPI;
using Xunit;
using AdapterType = Dravelin.SharedCore.VirtualMachineConfiguration.Enums.AdapterType;
using DiskController = Dravelin.SharedCore.Computer.AdapterType;

namespace Valmezo.Tests.VmConfig
{
	/// <summary>
	/// The VM configuration store as the migration uses it: VmCreator builds the machine of a task (2 CPUs, 1 GB, two
	/// disks, a NIC, a CD-ROM) and writes it through StoreFactory's writer; VirtualMachine reads a file back.
	/// </summary>
	public class VmConfigTests : IDisposable
	{
		/// <summary>
		/// The "N" format gives 32 hex digits with no dashes, so parallel tests never share a
		/// folder.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "vmconfig-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Eight hex digits of a fresh Guid make a 10-character name such as "vm" plus 8 digits.
		/// The Xen and ESX tests look the created VM up by this name.
		/// </summary>
		private readonly string name = "vm" + Guid.NewGuid().ToString("N").Substring(0, 8);

		public VmConfigTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			// Passing true deletes the descriptors and images the creator wrote; without it Delete
			// throws on a non-empty folder.
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Builds one physical disk holding two logical disks with VirtualPhysicalDriveIndex 0 and
		/// 1, which the tests expect to come out as two virtual disks. The OS version is set only
		/// on C:.
		/// </summary>
		private MigrationTask NewTask(VmType vmType, DiskController controller, OsVersion os)
		{
			PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList() };
			// The long shift gives 40 × 2^30 bytes, 40 GiB; the same shift on an int literal would
			// overflow.
			LogicalDisk system = new LogicalDisk("C:") { FileSystem = "NTFS", Size = 40L << 30, Migrate = true, ContainsOs = true, VirtualPhysicalDriveIndex = 0 };
			system.OsInfo.Version = os;
			disk.LogicalDisks.Add(system);
			disk.LogicalDisks.Add(new LogicalDisk("D:") { FileSystem = "NTFS", Size = 100L << 30, Migrate = true, Index = 1, VirtualPhysicalDriveIndex = 1 });
			TaskProfile profile = new TaskProfile(true) { SeparateImageFiles = true };
			profile.VmOptions.RamCount = 1024;
			profile.VmOptions.CpuCount = 2;
			profile.VmOptions.CreateCD = true;
			// Assumes the profile already holds at least one NIC entry.
			profile.VmOptions.Nics[0].NetworkName = "Pool-wide network associated with eth0";
			MigrationTask task = new MigrationTask(MigrationMode.Manual) { TaskProfile = profile, TargetVMName = name, TargetFolder = folder };
			task.SourceServer = new InvComputer(TestHost.Address) { PhysicalDisks = new PhysicalDisksList { disk } };
			task.X2VMigrationOptions.VmType = vmType;
			task.X2VMigrationOptions.AdapterType = controller;
			return task;
		}

		/// <summary>
		/// Keeps the order that GetDevices returns, so the comparisons below also check disk order.
		/// </summary>
		private static List<string> Paths(VirtualAdapter adapter, DeviceType type)
		{
			return adapter.GetDevices(type).ConvertAll(d => d.AbsoluteFilePath);
		}

		/// <summary>
		/// Runs twice: an IDE controller with Win2K3 expects an IDE disk adapter and guest
		/// "winNetStandard"; LSI with RHEL5 expects a SCSI adapter and guest "other".
		/// </summary>
		[Theory]
		[InlineData(DiskController.Ide, OsVersion.Win2K3, AdapterType.Ide, "winNetStandard")]
		[InlineData(DiskController.Lsi, OsVersion.LinuxRhel5, AdapterType.Scsi, "other")]
		public void VmxWrittenByCreatorReadsBackAsTheSameMachine(DiskController controller, OsVersion os, AdapterType diskAdapter, string guestOs)
		{
			MigrationTask task = NewTask(VmType.Vmware, controller, os);
			Assert.True(VmCreator.CreateVm(task));

			VirtualMachineConfiguration config = new VirtualMachine(task.VmDescriptorFile).Configuration;
			// Packing six fields into two object arrays checks them in one assertion; 1024 and 2
			// match RamCount and CpuCount from NewTask.
			Assert.Equal(new object[] { VmKind.VMWare, "8", "4", 1024, 2, guestOs }, new object[] { config.VirtualMachineType, config.Version, config.HardwareVersion, config.MemorySize, config.CpuCount, config.GuestOsType });
			VirtualAdapter disks = config.GetAdapters(diskAdapter)[0];
			Assert.Equal(new[] { task.GetTargetImageFileName(0, true), task.GetTargetImageFileName(1, true) }, Paths(disks, DeviceType.VirtualDisk));
			// Only the LSI case expects the linked name "lsilogic"; for IDE it must be null.
			Assert.Equal(controller == DiskController.Lsi ? "lsilogic" : null, disks.LinkedVirtualAdapterName);
			List<VirtualAdapter> ide = config.GetAdapters(AdapterType.Ide);
			// The CD-ROM requested by CreateCD is expected on the last IDE adapter, exactly once.
			Assert.Single(ide[ide.Count - 1].GetDevices(DeviceType.CdRom));
			Assert.True(config.GetAdapters(AdapterType.Ethernet)[0].Present);
		}

		[Fact]
		public void VmxKeepsANonAsciiVmName()
		{
			MigrationTask task = NewTask(VmType.Vmware, DiskController.Lsi, OsVersion.Win2K3);
			task.TargetVMName = "Zo\u00eb-" + name;
			VmCreator.CreateVm(task);

			VirtualMachineConfiguration config = new VirtualMachine(task.VmDescriptorFile).Configuration;
			Assert.Equal(task.TargetVMName, config.DisplayName);
			// With the LSI controller, the disks are read from the first SCSI adapter.
			Assert.Equal(new[] { task.GetTargetImageFileName(0, true), task.GetTargetImageFileName(1, true) }, Paths(config.GetAdapters(AdapterType.Scsi)[0], DeviceType.VirtualDisk));
		}

		[Fact]
		public void VmcWrittenByCreatorReadsBack()
		{
			MigrationTask task = NewTask(VmType.Vpc, DiskController.Ide, OsVersion.WinXP);
			VmCreator.CreateVm(task);

			VirtualMachineConfiguration config = new VirtualMachine(task.VmDescriptorFile).Configuration;
			Assert.Equal(new object[] { VmKind.VirtualPC, "2.0", "0001.0000.0000", 1024 }, new object[] { config.VirtualMachineType, config.Version, config.HardwareVersion, config.MemorySize });
			List<VirtualAdapter> ide = config.GetAdapters(AdapterType.Ide);
			// The expected VirtualPC image paths come from the vmdk names with every "vmdk"
			// replaced by "vhd".
			Assert.Equal(new[] { task.GetTargetImageFileName(0, true).Replace("vmdk", "vhd"), task.GetTargetImageFileName(1, true).Replace("vmdk", "vhd") }, config.VirtualDisks.ConvertAll(d => d.AbsoluteFilePath));
			// Each of the first two IDE adapters must carry linked key 0 and 1 in turn, and the
			// second one holds the CD-ROM.
			Assert.Equal(new[] { 0, 1 }, new[] { ide[0].LinkedKey, ide[1].LinkedKey });
			Assert.Single(ide[1].GetDevices(DeviceType.CdRom));
			Assert.Single(config.GetAdapters(AdapterType.Ethernet));
		}

		[Fact]
		public void CreatorMakesTheVmOnTheXenServer()
		{
			string password = Environment.GetEnvironmentVariable("VALMEZO_XEN_PASSWORD") ?? TestHost.Password;
			XenServerInfo server = new XenServerInfo { Address = Environment.GetEnvironmentVariable("VALMEZO_XEN_HOST") ?? TestHost.Address, EsxRootPassword = password };
			// This session is separate from the creator's and is used only to prepare VDIs and
			// inspect the result.
			Session session = new Session(server.Address, server.XenSDKPort);
			session.login_with_password("root", password);
			MigrationTask task = NewTask(VmType.XEN, DiskController.Ide, OsVersion.Win2K8);
			task.TargetType = MigrationTask.TargetTypeCodes.XENServer;
			task.EsxServer = server;
			task.TargetBlockDevices = new ArrayList();
			List<string> vdis = new List<string>();
			for (int i = 0; i < 2; i++)
			{
				// Each VDI is 1L << 30 bytes, 1 GiB, on the first SR named "Local storage"; the
				// call fails if no such SR exists.
				XenRef<VDI> vdi = VDI.create(session, new VDI { name_label = name + "_" + i, virtual_size = 1L << 30, SR = XenAPI.SR.get_by_name_label(session, "Local storage")[0] });
				vdis.Add(vdi);
				// The device path is built from the VDI's uuid, matching each task disk to the VDI
				// created for it.
				task.TargetBlockDevices.Add("/dev/disk/by-vdi/" + VDI.get_uuid(session, vdi));
			}

			VmCreator.CreateVm(task);

			XenRef<XenAPI.VM> vm = XenAPI.VM.get_by_name_label(session, name)[0];
			List<XenRef<VBD>> vbds = XenAPI.VM.get_VBDs(session, vm);
			// The first two VBDs must be hda and hdb, pointing at the created VDIs in order; the
			// third must be empty, as for a CD drive.
			Assert.Equal(new[] { "hda", "hdb" }, vbds.GetRange(0, 2).ConvertAll(v => VBD.get_device(session, v)));
			Assert.Equal(vdis, vbds.GetRange(0, 2).ConvertAll(v => VBD.get_VDI(session, v).ServerOpaqueRef));
			Assert.True(VBD.get_empty(session, vbds[2]));
			Assert.Single(XenAPI.VM.get_VIFs(session, vm));
		}

		[Fact]
		public void CreatorFailsOnTheXenServerWhenADiskIsMissing()
		{
			MigrationTask task = NewTask(VmType.XEN, DiskController.Ide, OsVersion.Win2K8);
			task.TargetType = MigrationTask.TargetTypeCodes.XENServer;
			task.EsxServer = new XenServerInfo { Address = Environment.GetEnvironmentVariable("VALMEZO_XEN_HOST") ?? TestHost.Address, EsxRootPassword = Environment.GetEnvironmentVariable("VALMEZO_XEN_PASSWORD") ?? TestHost.Password };
			// Random Guids name VDIs that were never created, so the creator is expected to throw.
			task.TargetBlockDevices = new ArrayList { "/dev/disk/by-vdi/" + Guid.NewGuid(), "/dev/disk/by-vdi/" + Guid.NewGuid() };

			// ThrowsAny accepts any exception type, derived ones included.
			Assert.ThrowsAny<Exception>(() => VmCreator.CreateVm(task));
		}

		[Fact]
		public void EsxConfigWriterCreatesTheVmOnTheEsxHost()
		{
			string sdk = "https://esx-" + name + "/sdk";
			ESXController esx = new ESXController();
			Assert.True(esx.connect("test", sdk, "root", Environment.GetEnvironmentVariable("VALMEZO_ESX_PASSWORD") ?? "vmware"));
			// The virtual appliance gets the two target disks, then lets them go, as the migration does.
			VimApi.VirtualMachineConfigSpec va = new VimApi.VirtualMachineConfigSpec { name = "va", files = new VimApi.VirtualMachineFileInfo { vmPathName = "[datastore1] " + name + "/" } };
			List<VimApi.VirtualDeviceConfigSpec> devices = new List<VimApi.VirtualDeviceConfigSpec>();
			// Key 1 on this controller is what each disk's controllerKey below refers to.
			devices.Add(new VimApi.VirtualDeviceConfigSpec { operation = VimApi.VirtualDeviceConfigSpecOperation.add, operationSpecified = true, device = new VimApi.VirtualLsiLogicController { key = 1 } });
			VirtualMachineConfiguration config = new VirtualMachineConfiguration(VmKind.Esx) { DisplayName = name, GuestOsType = "winNetStandardGuest", MemorySize = 1024, CpuCount = 2 };
			ScsiAdapter scsi = new ScsiAdapter(-1) { Present = true };
			config.InstallAdapter(scsi);
			config.InstallAdapter(new EthernetAdapter(-1) { Present = true, NetworkName = "VM Network" });
			for (int i = 0; i < 2; i++)
			{
				// capacityInKB 1024 makes a 1 MiB disk, and fileOperation create has the host
				// create its vmdk file.
				VimApi.VirtualDisk disk = new VimApi.VirtualDisk { controllerKey = 1, controllerKeySpecified = true, capacityInKB = 1024, backing = new VimApi.VirtualDiskFlatVer2BackingInfo { fileName = "[datastore1] " + name + "/disk" + i + ".vmdk" } };
				devices.Add(new VimApi.VirtualDeviceConfigSpec { operation = VimApi.VirtualDeviceConfigSpecOperation.add, operationSpecified = true, fileOperation = VimApi.VirtualDeviceConfigSpecFileOperation.create, fileOperationSpecified = true, device = disk });
				// The store config names the same files by their /vmfs/volumes path, while the
				// VimApi specs use the "[datastore1]" form.
				scsi.InstallDevice(new VirtualDisk { Present = true, AbsoluteFilePath = "/vmfs/volumes/datastore1/" + name + "/disk" + i + ".vmdk" });
			}
			va.deviceChange = devices.ToArray();
			esx.createVM(va, true);
			// Because of &&, if the first unplug fails the second is not attempted and the
			// assertion fails.
			Assert.True(esx.UnplugDiskByName("va", "disk0.vmdk", false) && esx.UnplugDiskByName("va", "disk1.vmdk", false));

			// The returned pair's Key is treated as the new VM's uuid, which must resolve back to
			// the configured display name.
			KeyValuePair<string, string> created = StoreFactory.CreateStoreWriter(sdk).Store(config, true, esx);

			Assert.Equal(name, esx.FindVmNameByUuid(created.Key));
			Assert.Equal(2, esx.GetVmDisksCount(name));
		}

		[Fact]
		public void MissingOrUnknownFiles()
		{
			string vmx = Path.Combine(folder, "missing.vmx");
			// A missing .vmx yields an empty configuration rather than an exception, unlike the
			// missing .vmc below.
			Assert.Empty(new VirtualMachine(vmx).Configuration.GetAdapters(AdapterType.Ide));
			Assert.Throws<FileNotFoundException>(() => new VirtualMachine(Path.Combine(folder, "missing.vmc")));
			// A .vmdk path sets SingleDisk mode even though the file does not exist.
			Assert.Equal(VirtualMachine.WorkMode.SingleDisk, new VirtualMachine(Path.Combine(folder, "disk.vmdk")).WorkerMode);

			// An existing but empty .vmx makes the writer's Store throw IOException.
			File.WriteAllText(vmx, "");
			Assert.Throws<IOException>(() => StoreFactory.CreateStoreWriter(vmx).Store(new VirtualMachineConfiguration(VmKind.VMWare), false));
		}
	}
}

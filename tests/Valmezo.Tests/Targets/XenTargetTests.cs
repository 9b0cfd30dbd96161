using System;
using System.Collections.Generic;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Xen;
using XenAPI;
using Xunit;

namespace Valmezo.Tests.Targets
{
	/// <summary>
	/// The XenServer target as the client's task checks and migration use it: XenSpecManager reads the host,
	/// pre-creates the task's disks and makes, starts, stops and destroys the VM; XenVirtualAppliance plugs a disk
	/// into the virtual appliance and lets it go. The appliance's `xe vbd-create` runs in the appliance's shell, so
	/// the tests make that VBD through XenAPI, as xe would.
	/// </summary>
	public class XenTargetTests
	{
		private readonly string name = "xen" + Guid.NewGuid().ToString("N").Substring(0, 8);
		private readonly XenServerInfo server = new XenServerInfo
		{
			Address = Environment.GetEnvironmentVariable("VALMEZO_XEN_HOST") ?? TestHost.Address,
			EsxRootPassword = Environment.GetEnvironmentVariable("VALMEZO_XEN_PASSWORD") ?? TestHost.Password,
			UseVa = true, DisksCount = 1,
			VaAddress = TestHost.Address, VaRootPassword = TestHost.Password, SSHPort = TestHost.Port
		};
		private readonly Session session;

		public XenTargetTests()
		{
			server.VaVmName = name + "-va";
			session = new Session(server.Address, server.XenSDKPort);
			session.login_with_password("root", server.EsxRootPassword);
		}

		private MigrationTask NewTask()
		{
			PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList() };
			LogicalDisk system = new LogicalDisk("C:") { FileSystem = "NTFS", Size = 40L << 30, Migrate = true, ContainsOs = true, VirtualPhysicalDriveIndex = 0 };
			system.OsInfo.Version = OsVersion.Win2K8;
			disk.LogicalDisks.Add(system);
			disk.LogicalDisks.Add(new LogicalDisk("D:") { FileSystem = "NTFS", Size = 100L << 30, Migrate = true, Index = 1, VirtualPhysicalDriveIndex = 1 });
			TaskProfile profile = new TaskProfile(true) { SeparateImageFiles = true };
			profile.VmOptions.CreateCD = true;
			MigrationTask task = new MigrationTask(MigrationMode.Manual) { TaskProfile = profile, TargetVMName = name, TargetFolder = "Local storage" };
			task.SourceServer = new InvComputer(TestHost.Address) { PhysicalDisks = new PhysicalDisksList { disk } };
			task.TargetType = MigrationTask.TargetTypeCodes.XENServer;
			task.EsxServer = server;
			task.X2VMigrationOptions.VmType = VmType.XEN;
			return task;
		}

		/// <summary>
		/// What `xe vbd-create` does in the appliance: a VBD of the VDI on the appliance at its next device.
		/// </summary>
		private string CreateVbd(XenVirtualAppliance va, string vdiUuid)
		{
			VBD vbd = new VBD { VM = va.GetVMRefbyName(server.VaVmName), VDI = VDI.get_by_uuid(session, vdiUuid), device = server.AttachedDiskName, type = vbd_type.Disk, mode = vbd_mode.RW };
			return VBD.get_uuid(session, VBD.create(session, vbd));
		}

		[Fact]
		public void CreatesTheTargetVmAndPlugsItsDiskIntoTheAppliance()
		{
			Assert.True(XenSpecManager.GetXenServerTotalMemory(server) > 0 && XenSpecManager.GetXenSockets(server) > 0);
			Assert.NotEqual("", XenSpecManager.GetXenId(server));
			Assert.NotEmpty(XenSpecManager.GetVSwitches(server));
			XenAPI.VM.create(session, new XenAPI.VM { name_label = server.VaVmName });
			XenSpecManager.StartVM(server.VaVmName, server);
			Assert.True(XenSpecManager.IsVmOn(server.VaVmName, server));

			MigrationTask task = NewTask();
			XenVirtualAppliance va = new XenVirtualAppliance(server);
			va.PrepareDiskForCapture(server.VaVmName);
			List<string> vdis = new List<string>();
			for (task.CurrentVolume = 0; task.CurrentVolume < 2; task.CurrentVolume++)
			{
				vdis.Add(XenSpecManager.PreCreateXenStorage(task, ""));
			}
			va.AttachVBD(server.VaVmName, CreateVbd(va, vdis[0]));
			Assert.Equal(vdis[0], va.DoDiskWorkAfterCapture(server.VaVmName));
			Assert.Empty(XenAPI.VM.get_VBDs(session, va.GetVMRefbyName(server.VaVmName)));

			task.CurrentVolume = 0;
			VmCreator.CreateVm(task);
			Assert.True(VmHelper.VmExists(task));
			Assert.Equal(XenAPI.VM.get_uuid(session, XenAPI.VM.get_by_name_label(session, name)[0]), XenSpecManager.GetVmUuidByName(name, server));

			va.AttachVBD(server.VaVmName, CreateVbd(va, vdis[1]));
			va.DoDiskWorkAfterMount(server.VaVmName, vdis[1]);
			Assert.Empty(XenAPI.VM.get_VBDs(session, va.GetVMRefbyName(server.VaVmName)));
			Assert.Single(VDI.get_VBDs(session, VDI.get_by_uuid(session, vdis[1])));

			XenSpecManager.StartVM(name, server);
			Assert.True(XenSpecManager.IsVmOn(name, server));
			XenSpecManager.StopVM(name, server);
			XenSpecManager.DestroyVM(name, server);
			Assert.Equal(0, XenSpecManager.CheckVMNameCount(name, server));
			Assert.ThrowsAny<Exception>(() => VDI.get_by_uuid(session, vdis[1]));
		}

		[Fact]
		public void WrongPasswordMissingApplianceOrStorageRepository()
		{
			XenServerInfo wrong = (XenServerInfo)server.Clone();
			wrong.EsxRootPassword += "-wrong";
			Assert.Equal(0, XenSpecManager.GetXenSockets(wrong));
			Assert.Equal("", XenSpecManager.GetXenId(wrong));
			Assert.Null(XenSpecManager.GetVSwitches(wrong));
			Assert.Throws<ApplicationException>(() => new XenVirtualAppliance(wrong).GetVMbyName(server.VaVmName));

			XenVirtualAppliance va = new XenVirtualAppliance(server);
			Assert.Throws<ApplicationException>(() => va.PrepareDiskForCapture(server.VaVmName));
			Assert.False(XenSpecManager.CheckDataStoreName("no such SR", server));
			Assert.Throws<ApplicationException>(() => va.CreateVDI(name, "no such SR", 0));
			MigrationTask task = NewTask();
			task.TargetFolder = "no such SR";
			Assert.Throws<InvException>(() => XenSpecManager.PreCreateXenStorage(task, ""));
		}
	}
}

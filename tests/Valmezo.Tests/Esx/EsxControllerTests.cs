/*
 * Exercises ESXController against a live ESX host. Each test opens its own controller through
 * Connect and disconnects it when done. CreateVm builds the configuration spec for a test VM with
 * two 1 GiB disks on datastore1. It returns the pair (uuid, name), which later calls use to look
 * the VM up again. The tests check VM lifecycle, disk plugging, datastore space, login and lookups
 * of missing objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravelin.SharedCore.ESX;
using VimApi;
using Xunit;

namespace Valmezo.Tests.Esx
{
	/// <summary>
	/// Drives an ESX host through SharedCore's ESXController as SharedCore's EsxApi and EsxVirtualAppliance do:
	/// a new controller per job, connected as root to https://&lt;host&gt;/sdk. Each test has a host of its own.
	/// </summary>
	public class EsxControllerTests
	{
		/// <summary>
		/// xUnit builds a new class instance for each test, so each test gets its own name: "esx-"
		/// plus the first 8 of the 32 hex digits of a new Guid.
		/// </summary>
		private readonly string address = "esx-" + Guid.NewGuid().ToString("N").Substring(0, 8);

		private static string RootPassword
		{
			// The root password comes from VALMEZO_ESX_PASSWORD and falls back to "vmware" when
			// the variable is unset.
			get { return Environment.GetEnvironmentVariable("VALMEZO_ESX_PASSWORD") ?? "vmware"; }
		}

		private ESXController Connect()
		{
			ESXController conn = new ESXController();
			// If the connection fails, the controller's last error text becomes the assertion
			// message.
			Assert.True(conn.connect("test", "https://" + address + "/sdk", "root", RootPassword), conn.GetLastError());
			return conn;
		}

		/// <summary>
		/// Creates a VM on datastore1 with an LSI controller and two new disks, as EsxConfigWriter builds its spec.
		/// </summary>
		private static KeyValuePair<string, string> CreateVm(ESXController conn, string name)
		{
			VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
			spec.name = name;
			spec.files = new VirtualMachineFileInfo();
			// vmPathName gives only the VM's folder on datastore1.
			spec.files.vmPathName = "[datastore1] " + name + "/";
			VirtualLsiLogicController controller = new VirtualLsiLogicController();
			// Key 1 is the value that each disk's controllerKey points at, which ties both disks
			// to this LSI controller.
			controller.key = 1;
			controller.sharedBus = VirtualSCSISharing.noSharing;
			List<VirtualDeviceConfigSpec> devices = new List<VirtualDeviceConfigSpec>();
			devices.Add(new VirtualDeviceConfigSpec { operation = VirtualDeviceConfigSpecOperation.add, operationSpecified = true, device = controller });
			for (int i = 1; i <= 2; i++)
			{
				// Disks 1 and 2 take SCSI units 0 and 1; 1024 × 1024 KB makes each disk 1 GiB.
				VirtualDisk disk = new VirtualDisk { controllerKey = 1, controllerKeySpecified = true, unitNumber = i - 1, unitNumberSpecified = true, capacityInKB = 1024 * 1024 };
				disk.backing = new VirtualDiskFlatVer2BackingInfo { fileName = "[datastore1] " + name + "/disk" + i + ".vmdk", diskMode = "persistent" };
				// With the create file operation, the host makes each disk file instead of
				// expecting it to exist already.
				devices.Add(new VirtualDeviceConfigSpec { operation = VirtualDeviceConfigSpecOperation.add, operationSpecified = true, fileOperation = VirtualDeviceConfigSpecFileOperation.create, fileOperationSpecified = true, device = disk });
			}
			spec.deviceChange = devices.ToArray();
			// The returned pair holds the VM's uuid as Key and its name as Value.
			return conn.createVM(spec, true);
		}

		[Fact]
		public void ReadsHostFacts()
		{
			ESXController conn = Connect();
			short sockets = conn.GetEsxCpuCount();
			Assert.NotEqual("", conn.GetEsxId());
			Assert.NotEqual("", conn.GetEsxApiVersion());
			// The logical CPU count is at least the socket count, and there is at least one
			// socket.
			Assert.True(conn.GetEsxLogicalCpuCount() >= sockets && sockets > 0);
			Assert.Contains(conn.getConfigTargetForHost().network, n => n.network.accessible);
			Assert.True(conn.disconect());
		}

		[Fact]
		public void CreatesFindsUnplugsPowersAndRemovesVm()
		{
			ESXController conn = Connect();
			KeyValuePair<string, string> created = CreateVm(conn, "target");
			Assert.Equal("target", created.Value);
			conn.disconect();

			// A fresh connection shows that the VM and its lookups come from the host and not from
			// the first controller.
			conn = Connect();
			Assert.Equal("target", conn.FindVmNameByUuid(created.Key));
			Assert.Equal(created.Key, conn.GetVmUuid("target"));
			Assert.Equal(2, conn.GetVmDisksCount("target"));
			Assert.Equal(new KeyValuePair<int, int>(1, 0), conn.GetDiskScsiBusNumFromName("target", "disk2.vmdk"));

			// Unplugging leaves the disk file on the datastore, which CheckFileExists confirms
			// just below.
			Assert.True(conn.UnplugDiskByName("target", "disk2.vmdk", true));
			Assert.Equal(1, conn.GetVmDisksCount("target"));
			// A disk that is no longer attached yields an empty string instead of an error.
			Assert.Equal("", conn.GetDiskNumFromName("target", "disk2.vmdk"));
			Assert.True(conn.CheckFileExists("datastore1", "target", "disk2.vmdk"));
			Assert.True(conn.PlugVirtualDisk("target", "datastore1", "target/disk2.vmdk", "bus"));
			Assert.Equal(2, conn.GetVmDisksCount("target"));

			conn.PowerOnVM("target");
			Assert.True(conn.CheckIsVMOn("target"));
			// While the VM is powered on, removeVM leaves it in place, so its name is still found.
			conn.removeVM("target");
			Assert.True(conn.CheckVMName("target"));

			conn.PowerOffVM("target");
			// Once the VM is powered off, removal takes away the VM's name, its uuid lookup and
			// its disk files.
			conn.removeVM("target");
			Assert.False(conn.CheckVMName("target"));
			Assert.Equal("", conn.FindVmNameByUuid(created.Key));
			Assert.False(conn.CheckFileExists("datastore1", "target", "disk1.vmdk"));
			conn.disconect();
		}

		[Fact]
		public void PluggingADiskWhoseFileIsMissingFails()
		{
			ESXController conn = Connect();
			CreateVm(conn, "target");
			Assert.False(conn.PlugVirtualDisk("target", "datastore1", "target/disk3.vmdk", "bus"));
			// The failed plug leaves the VM with the same two disks.
			Assert.Equal(2, conn.GetVmDisksCount("target"));
			conn.disconect();
		}

		[Fact]
		public void ForgetsVmAndCreatesItAgainFromItsFolder()
		{
			ESXController conn = Connect();
			KeyValuePair<string, string> created = CreateVm(conn, "va-disks");
			conn.PowerOnVM("va-disks");
			conn.PowerOffVM("va-disks");
			// Forgetting removes the registration and the .nvram file but keeps the disks' flat
			// files, from which the VM is rebuilt next.
			conn.ForgetVm(created.Key, "datastore1", true);
			Assert.False(conn.CheckVMName("va-disks"));
			Assert.False(conn.CheckFileExists("datastore1", "va-disks", "va-disks.nvram"));
			Assert.True(conn.CheckFileExists("datastore1", "va-disks", "disk1-flat.vmdk"));

			KeyValuePair<string, string> again = conn.CreateVMfromFolder("va-disks", "datastore1", "lsi");
			// The VM re-created from its folder gets a new uuid and the name "va-disks_1".
			Assert.NotEqual(created.Key, again.Key);
			Assert.Equal("va-disks_1", again.Value);
			Assert.Equal(2, conn.GetVmDisksCount("va-disks"));
			conn.disconect();
		}

		[Fact]
		public void ReportsDatastoresAndTheirSpace()
		{
			ESXController conn = Connect();
			ArrayList datastores = conn.getDatastoreList();
			Assert.Contains("datastore1", datastores.ToArray().Select(d => ((DatastoreInfo)d).name));
			long before, after, maxFileSize;
			// Free space can be queried for a path whose file does not exist yet, so it is
			// measured before the VM is created.
			Assert.True(conn.getFreeSpace("/vmfs/volumes/datastore1/target/target.vmdk", out before));
			CreateVm(conn, "target");
			Assert.True(conn.getFreeSpace("/vmfs/volumes/datastore1/target/target.vmdk", out after));
			// The two 1 GiB disks should take at least 2 GiB, that is 2L << 30 bytes, from the
			// datastore.
			Assert.True(before - after >= 2L << 30);
			Assert.True(conn.getDatastoreMaxFileSize("/vmfs/volumes/datastore1/target/target.vmdk", out maxFileSize));
			Assert.True(maxFileSize > 0);
			// A datastore that does not exist gives false instead of a value.
			Assert.False(conn.getFreeSpace("/vmfs/volumes/nosuchstore/x.vmdk", out after));
			conn.disconect();
		}

		[Fact]
		public void ReadsMaxFileSizeOfDatastoreGivenByItsVolumePath()
		{
			ESXController conn = Connect();
			DatastoreInfo datastore = conn.getDatastoreList().Cast<DatastoreInfo>().First(d => d.name == "datastore1");
			long maxFileSize;
			// The datastore's url form of the volume path is accepted as well as its name form.
			Assert.True(conn.getDatastoreMaxFileSize(datastore.url + "/target/target.vmdk", out maxFileSize));
			Assert.True(maxFileSize > 0);
			conn.disconect();
		}

		[Fact]
		public void RefusesWrongPassword()
		{
			ESXController conn = new ESXController();
			Assert.False(conn.connect("test", "https://" + address + "/sdk", "root", RootPassword + "-wrong"));
			// The host's rejection text reaches GetLastError.
			Assert.Contains("incorrect user name or password", conn.GetLastError());
		}

		[Fact]
		public void CreatedUserCanConnect()
		{
			ESXController conn = Connect();
			conn.createUser("vcuser", "secret", "", true);
			conn.disconect();
			// The new user connects with a controller of its own, after the root session has been
			// closed.
			Assert.True(new ESXController().connect("test", "https://" + address + "/sdk", "vcuser", "secret"));
		}

		[Fact]
		public void FindsNothingForVmThatDoesNotExist()
		{
			ESXController conn = Connect();
			// Every lookup on a missing VM answers false or an empty string rather than throwing.
			Assert.False(conn.CheckVMName("no-such-vm"));
			Assert.False(conn.CheckIsVMOn("no-such-vm"));
			Assert.Equal("", conn.GetVmUuid("no-such-vm"));
			Assert.Equal("", conn.FindVmNameByUuid(Guid.NewGuid().ToString()));
			Assert.False(conn.UnplugDiskByName("no-such-vm", "disk1.vmdk", true));
			conn.disconect();
		}
	}
}

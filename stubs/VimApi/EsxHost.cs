// Stand-in for an ESX server behind the VI SDK (part of the VimApi stand-in): one in-memory host per host
// name, with a datacenter, its folders, a compute resource, two datastores, a SCSI LUN (for raw device mappings), a network, accounts and VMs.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace VimApi
{
	/// <summary>
	/// An in-memory ESX host. Every host name in a service url names its own host, made on first use; the
	/// password of its root account is the setting VALMEZO_ESX_PASSWORD (default "vmware").
	/// </summary>
	internal class EsxHost
	{
		#region Private Fields
		private static readonly Dictionary<string, EsxHost> hosts = new Dictionary<string, EsxHost>(StringComparer.OrdinalIgnoreCase);
		private const int MemoryMB = 16384;
		private readonly Dictionary<string, Entity> objects = new Dictionary<string, Entity>();
		private readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
		private readonly Entity datacenter, vmFolder, hostSystem;
		private readonly List<Entity> datastores = new List<Entity>();
		private readonly List<Entity> networks = new List<Entity>();
		private int lastId;
		#endregion

		#region Public Fields
		public readonly ServiceContent Content = new ServiceContent();
		#endregion

		private EsxHost(string name)
		{
			accounts["root"] = Environment.GetEnvironmentVariable("VALMEZO_ESX_PASSWORD") ?? "vmware";
			Add(new Entity("ServiceInstance", "ServiceInstance", null));
			Entity root = Add(new Entity("Folder", "ha-folder-root", "ha-folder-root"));
			datacenter = Add(new Entity("Datacenter", "ha-datacenter", "ha-datacenter"));
			Entity hostFolder = Add(new Entity("Folder", "ha-folder-host", "host"));
			vmFolder = Add(new Entity("Folder", "ha-folder-vm", "vm"));
			Entity compute = Add(new Entity("ComputeResource", "ha-compute-res", name));
			hostSystem = Add(new Entity("HostSystem", "ha-host", name));
			Entity pool = Add(new Entity("ResourcePool", "ha-root-pool", "Resources"));
			Entity browser = Add(new Entity("HostDatastoreBrowser", "ha-host-datastorebrowser", null));
			root.Children.Add(datacenter);
			hostFolder.Children.Add(compute);

			HostListSummary summary = new HostListSummary();
			summary.config = new HostConfigSummary();
			summary.config.product = new AboutInfo();
			// The summary is fixed: every host reports product version 3.5.0, 2 CPU packages and 8
			// cores whatever its name, where a real ESX host reports its own product and hardware.
			summary.config.product.version = "3.5.0";
			summary.hardware = new HostHardwareSummary();
			// The hardware uuid is an MD5 hash of the lower-cased host name, so names that differ
			// only in case get the same uuid; a real host reports the uuid of its own system board
			// instead.
			summary.hardware.uuid = NameUuid(name).ToString();
			summary.hardware.numCpuPkgs = 2;
			summary.hardware.numCpuCores = 8;
			hostSystem.Props["summary"] = summary;

			VmfsDatastoreInfo vmfs = new VmfsDatastoreInfo();
			vmfs.vmfs = new HostVmfsVolume();
			vmfs.vmfs.blockSizeMb = 1;
			vmfs.vmfs.maxBlocks = 262144;
			datastores.Add(Add(new Datastore("ds-1", Describe(vmfs, name, "datastore1"), 500L << 30, browser.Ref)));
			NasDatastoreInfo nas = new NasDatastoreInfo();
			nas.maxFileSize = 2048L << 30;
			datastores.Add(Add(new Datastore("ds-2", Describe(nas, name, "nfs1"), 1024L << 30, browser.Ref)));
			networks.Add(Add(new Entity("Network", "HaNetwork-VM Network", "VM Network")));

			datacenter.Props["hostFolder"] = hostFolder.Ref;
			datacenter.Props["vmFolder"] = vmFolder.Ref;
			datacenter.Props["datastore"] = Entity.Refs(datastores);
			datacenter.Props["network"] = Entity.Refs(networks);
			compute.Props["host"] = new ManagedObjectReference[] { hostSystem.Ref };
			compute.Props["resourcePool"] = pool.Ref;
			compute.Props["environmentBrowser"] = Add(new Entity("EnvironmentBrowser", "ha-env-browser", null)).Ref;
			compute.Props["datastore"] = datacenter.Props["datastore"];
			compute.Props["network"] = datacenter.Props["network"];

			Content.rootFolder = root.Ref;
			Content.propertyCollector = Add(new Entity("PropertyCollector", "ha-property-collector", null)).Ref;
			Content.sessionManager = Add(new Entity("SessionManager", "ha-sessionmgr", null)).Ref;
			Content.searchIndex = Add(new Entity("SearchIndex", "ha-searchindex", null)).Ref;
			Content.accountManager = Add(new Entity("HostLocalAccountManager", "ha-localacctmgr", null)).Ref;
		}

		#region Public Methods

		/// <summary>
		/// The host that answers at <paramref name="name"/>.
		/// </summary>
		public static EsxHost For(string name)
		{
			lock (hosts)
			{
				EsxHost host;
				if (!hosts.TryGetValue(name, out host))
					hosts[name] = host = new EsxHost(name);
				return host;
			}
		}

		/// <summary>
		/// The object that <paramref name="mor"/> refers to; ManagedObjectNotFound when there is none of that type.
		/// </summary>
		public T Get<T>(ManagedObjectReference mor, string type) where T : Entity
		{
			Entity entity;
			if (mor == null)
				throw Entity.Fault("A specified parameter was not correct. _this");
			if (!objects.TryGetValue(mor.Value ?? "", out entity) || entity.Ref.type != mor.type || (type != null && mor.type != type) || !(entity is T))
				throw Entity.Fault("The object has already been deleted or has not been completely created");
			return (T)entity;
		}

		public void Login(string user, string password)
		{
			string expected;
			if (user == null || !accounts.TryGetValue(user, out expected) || expected != password)
				throw Entity.Fault("Cannot complete login due to an incorrect user name or password.");
		}

		public void CreateUser(HostPosixAccountSpec spec)
		{
			if (string.IsNullOrEmpty(spec.id) || accounts.ContainsKey(spec.id))
				throw Entity.Fault("The specified key, name, or identifier '{0}' already exists.", spec.id);
			accounts[spec.id] = spec.password;
		}

		/// <summary>
		/// Runs <paramref name="work"/> as a task to its end, and returns the task; a fault ends it in error.
		/// </summary>
		public ManagedObjectReference RunTask(Func<object> work)
		{
			TaskInfo info = new TaskInfo();
			try
			{
				// The work runs to its end before the task object exists, so the returned task is
				// already in state success or error; a real host returns the task at once, queued
				// or running, and callers poll its info until it finishes.
				info.result = work();
				info.state = TaskInfoState.success;
			}
			catch (System.Web.Services.Protocols.SoapException)
			{
				// Only the state is recorded and the fault itself is dropped, whereas a real
				// TaskInfo also carries the fault in its error property.
				info.state = TaskInfoState.error;
			}
			Entity task = Add(new Entity("Task", "haTask-" + (++lastId), null));
			task.Props["info"] = info;
			return task.Ref;
		}

		/// <summary>
		/// Collects the properties that the filters ask for (see the VI SDK's PropertyCollector).
		/// </summary>
		public ObjectContent[] Collect(PropertyFilterSpec[] specSet)
		{
			List<ObjectContent> result = new List<ObjectContent>();
			foreach (PropertyFilterSpec spec in specSet)
			{
				List<Entity> found = new List<Entity>();
				foreach (ObjectSpec objSpec in spec.objectSet)
				{
					Dictionary<string, TraversalSpec> named = new Dictionary<string, TraversalSpec>();
					NameTraversals(objSpec.selectSet, named);
					Entity start = Get<Entity>(objSpec.obj, null);
					if (!objSpec.skip && !found.Contains(start))
						found.Add(start);
					Traverse(start, objSpec.selectSet, named, found, new HashSet<string>());
				}
				foreach (Entity entity in found)
				{
					foreach (PropertySpec propSpec in spec.propSet)
					{
						if (propSpec.type != entity.Ref.type)
							continue;
						List<DynamicProperty> props = new List<DynamicProperty>();
						IEnumerable<string> paths = propSpec.all ? new List<string>(entity.Props.Keys) : (IEnumerable<string>)(propSpec.pathSet ?? new string[0]);
						foreach (string path in paths)
						{
							object value = entity.Get(path);
							if (value == null)
								continue;
							DynamicProperty prop = new DynamicProperty();
							prop.name = path;
							prop.val = Entity.Copy(value);
							props.Add(prop);
						}
						ObjectContent content = new ObjectContent();
						content.obj = entity.Ref;
						content.propSet = props.ToArray();
						result.Add(content);
					}
				}
			}
			return result.Count == 0 ? null : result.ToArray();
		}

		public ConfigTarget QueryConfigTarget()
		{
			// Apart from the list of networks, the target is fixed: each network is reported
			// accessible, there is always the one 20 GiB SCSI LUN below (20L << 21 blocks of 512
			// bytes), and maxMemMBOptimalPerf is the constant MemoryMB; a real host reports its
			// own LUNs, network reachability and memory.
			ConfigTarget target = new ConfigTarget();
			target.network = new VirtualMachineNetworkInfo[networks.Count];
			for (int i = 0; i < networks.Count; i++)
			{
				target.network[i] = new VirtualMachineNetworkInfo();
				target.network[i].network = new NetworkSummary();
				target.network[i].network.name = networks[i].Name;
				target.network[i].network.accessible = true;
			}
			target.scsiDisk = new VirtualMachineScsiDiskDeviceInfo[] { new VirtualMachineScsiDiskDeviceInfo() };
			target.scsiDisk[0].disk = new HostScsiDisk();
			target.scsiDisk[0].disk.canonicalName = "vmhba1:0:1:0";
			target.scsiDisk[0].disk.deviceName = "/vmfs/devices/disks/vmhba1:0:1:0";
			target.scsiDisk[0].disk.capacity = new HostDiskDimensionsLba();
			target.scsiDisk[0].disk.capacity.blockSize = 512;
			target.scsiDisk[0].disk.capacity.block = 20L << 21;
			target.maxMemMBOptimalPerf = MemoryMB;
			return target;
		}

		/// <summary>
		/// The devices that every new virtual machine has: its PCI and IDE controllers.
		/// </summary>
		public static VirtualDevice[] DefaultDevices()
		{
			// Only a PCI controller and two IDE controllers are returned, with keys 100, 200 and
			// 201; a real host's default devices also include others, such as the keyboard and the
			// video card.
			return new VirtualDevice[] { Controller(100, 0, "PCI controller 0"), Controller(200, 0, "IDE 0"), Controller(201, 1, "IDE 1") };
		}

		public ManagedObjectReference FindByUuid(string uuid, bool vmSearch)
		{
			if (!vmSearch)
				return string.Equals(((HostListSummary)hostSystem.Props["summary"]).hardware.uuid, uuid, StringComparison.OrdinalIgnoreCase) ? hostSystem.Ref : null;
			foreach (Entity entity in vmFolder.Children)
				if (string.Equals(((Vm)entity).Config.uuid, uuid, StringComparison.OrdinalIgnoreCase))
					return entity.Ref;
			return null;
		}
		#endregion

		#region Datastore files

		/// <summary>
		/// Splits "[datastore] folder/file" (or "[datastore]/folder/file") into the datastore and the relative path.
		/// </summary>
		public Datastore Resolve(string path, out string relative)
		{
			int close = path == null ? -1 : path.IndexOf(']');
			if (close < 0 || !path.TrimStart().StartsWith("["))
				throw Entity.Fault("Invalid datastore path '{0}'.", path);
			string name = path.Substring(path.IndexOf('[') + 1, close - path.IndexOf('[') - 1).Trim();
			relative = path.Substring(close + 1).Trim().Trim('/');
			foreach (Datastore store in datastores)
				if (string.Equals(store.Name, name, StringComparison.OrdinalIgnoreCase))
					return store;
			throw Entity.Fault("Invalid datastore path '{0}'.", path);
		}

		/// <summary>
		/// The files of a folder and of its subfolders, one result per folder.
		/// </summary>
		public HostDatastoreBrowserSearchResults[] Search(string path)
		{
			string folder;
			Datastore store = Resolve(path, out folder);
			if (!store.FolderExists(folder))
				throw Entity.Fault("File {0} was not found", store.PathOf(folder));
			SortedDictionary<string, List<FileInfo>> byFolder = new SortedDictionary<string, List<FileInfo>>(StringComparer.Ordinal);
			byFolder[folder] = new List<FileInfo>();
			foreach (string dir in store.Folders)
				if (Under(dir, folder))
					byFolder[dir] = new List<FileInfo>();
			foreach (string file in store.Files.Keys)
			{
				int slash = file.LastIndexOf('/');
				string dir = slash < 0 ? "" : file.Substring(0, slash);
				if (dir != folder && !Under(dir, folder))
					continue;
				if (!byFolder.ContainsKey(dir))
					byFolder[dir] = new List<FileInfo>();
				FileInfo info = new FileInfo();
				info.path = file.Substring(slash + 1);
				byFolder[dir].Add(info);
			}
			List<HostDatastoreBrowserSearchResults> results = new List<HostDatastoreBrowserSearchResults>();
			foreach (KeyValuePair<string, List<FileInfo>> pair in byFolder)
			{
				HostDatastoreBrowserSearchResults result = new HostDatastoreBrowserSearchResults();
				result.folderPath = store.PathOf(pair.Key);
				result.file = pair.Value.ToArray();
				results.Add(result);
			}
			return results.ToArray();
		}
		#endregion

		#region Virtual machines

		/// <summary>
		/// Creates a virtual machine in "[datastore] folder" (the folder is the machine's name when none is given).
		/// </summary>
		public ManagedObjectReference CreateVM(VirtualMachineConfigSpec spec)
		{
			if (string.IsNullOrEmpty(spec.name) || spec.files == null)
				throw Entity.Fault("A specified parameter was not correct. spec");
			CheckName(spec.name);
			string folder;
			Datastore store = Resolve(spec.files.vmPathName, out folder);
			for (int n = 0; folder.Length == 0 || (n > 0 && store.FolderExists(folder)); n++)
				folder = spec.name + (n == 0 ? "" : "_" + n);
			if (folder.EndsWith(".vmx", StringComparison.OrdinalIgnoreCase))
				folder = folder.LastIndexOf('/') < 0 ? "" : folder.Substring(0, folder.LastIndexOf('/'));
			string vmx = (folder.Length == 0 ? "" : folder + "/") + spec.name + ".vmx";
			if (store.Files.ContainsKey(vmx))
				throw Entity.Fault("Cannot complete the operation because the file or folder {0} already exists", store.PathOf(vmx));

			VirtualMachineConfigInfo config = new VirtualMachineConfigInfo();
			config.name = spec.name;
			config.uuid = Guid.NewGuid().ToString();
			config.files = new VirtualMachineFileInfo();
			config.files.vmPathName = store.PathOf(vmx);
			config.files.suspendDirectory = store.PathOf(folder);
			config.hardware = new VirtualHardware();
			config.hardware.device = DefaultDevices();
			Vm vm = new Vm("vm-" + (++lastId), config, store, folder);
			ChangeDevices(vm, spec.deviceChange);
			store.Folders.Add(folder);
			store.Add(vmx, 2048, config);
			store.Add(Path(folder, spec.name + ".vmsd"), 0, null);
			return Register(vm).Ref;
		}

		/// <summary>
		/// Adds to the inventory the machine of a .vmx file on a datastore.
		/// </summary>
		public ManagedObjectReference RegisterVM(string path, string name)
		{
			string relative;
			Datastore store = Resolve(path, out relative);
			DsFile file;
			if (!store.Files.TryGetValue(relative, out file) || file.Vmx == null)
				throw Entity.Fault("File {0} was not found", store.PathOf(relative));
			foreach (Vm other in vmFolder.Children)
				if (other.Config == file.Vmx)
					throw Entity.Fault("The specified key, name, or identifier '{0}' already exists.", path);
			VirtualMachineConfigInfo config = (VirtualMachineConfigInfo)Entity.Copy(file.Vmx);
			config.name = string.IsNullOrEmpty(name) ? config.name : name;
			CheckName(config.name);
			file.Vmx = config;
			int slash = relative.LastIndexOf('/');
			return Register(new Vm("vm-" + (++lastId), config, store, slash < 0 ? "" : relative.Substring(0, slash))).Ref;
		}

		/// <summary>
		/// Takes a machine out of the inventory; its files stay.
		/// </summary>
		public void UnregisterVM(Vm vm)
		{
			vm.Require(VirtualMachinePowerState.poweredOff);
			vmFolder.Children.Remove(vm);
			objects.Remove(vm.Ref.Value);
		}

		/// <summary>
		/// Takes a machine out of the inventory and deletes its folder and its disks.
		/// </summary>
		public void Destroy(Vm vm)
		{
			UnregisterVM(vm);
			foreach (VirtualDevice device in vm.Config.hardware.device)
			{
				VirtualDeviceFileBackingInfo backing = device.backing as VirtualDeviceFileBackingInfo;
				if (!(device is VirtualDisk) || backing == null)
					continue;
				string relative;
				Datastore store = Resolve(backing.fileName, out relative);
				foreach (string file in DiskFiles(store, relative))
					store.Files.Remove(file);
			}
			if (vm.Store.FolderExists(vm.Folder) && vm.Folder.Length > 0)
				vm.Store.Delete(vm.Folder);
		}

		public void PowerOn(Vm vm)
		{
			if (vm.State == VirtualMachinePowerState.poweredOn)
				vm.Require(VirtualMachinePowerState.poweredOff);
			vm.Store.Files.Remove(Path(vm.Folder, vm.Config.name + ".vmss"));
			if (!vm.Store.Files.ContainsKey(Path(vm.Folder, vm.Config.name + ".nvram")))
				vm.Store.Add(Path(vm.Folder, vm.Config.name + ".nvram"), 8684, null);
			vm.Store.Files.Remove(Path(vm.Folder, "vmware.log"));
			vm.Store.Add(Path(vm.Folder, "vmware.log"), 4096, null);
			vm.State = VirtualMachinePowerState.poweredOn;
		}

		public void PowerOff(Vm vm, VirtualMachinePowerState state)
		{
			vm.Require(VirtualMachinePowerState.poweredOn);
			if (state == VirtualMachinePowerState.suspended)
				vm.Store.Add(Path(vm.Folder, vm.Config.name + ".vmss"), 0, null);
			vm.Props["runtime.toolsInstallerMounted"] = false;
			vm.State = state;
		}

		public ManagedObjectReference CreateSnapshot(Vm vm, string name)
		{
			vm.Snapshots++;
			vm.Store.Add(Path(vm.Folder, vm.Config.name + "-Snapshot" + vm.Snapshots + ".vmsn"), 0, null);
			return Add(new Entity("VirtualMachineSnapshot", "snapshot-" + (++lastId), name)).Ref;
		}

		/// <summary>
		/// Adds and removes devices; disks added with the file operation "create" get a new file. Nothing
		/// changes when one change fails.
		/// </summary>
		public void ChangeDevices(Vm vm, VirtualDeviceConfigSpec[] changes)
		{
			List<VirtualDevice> devices = new List<VirtualDevice>((VirtualDevice[])Entity.Copy(vm.Config.hardware.device));
			Dictionary<int, int> keys = new Dictionary<int, int>();
			List<Tuple<Datastore, string, long>> created = new List<Tuple<Datastore, string, long>>();
			List<VirtualDeviceConfigSpec> added = new List<VirtualDeviceConfigSpec>();
			for (int i = 0; changes != null && i < changes.Length; i++)
			{
				VirtualDeviceConfigSpec change = changes[i];
				if (change == null)
					continue;
				if (change.device == null || !change.operationSpecified)
					throw Entity.Fault("A specified parameter was not correct. deviceChange[{0}]", i);
				if (change.operation == VirtualDeviceConfigSpecOperation.remove)
				{
					VirtualDevice old = devices.Find(delegate(VirtualDevice d) { return d.key == change.device.key; });
					if (old == null)
						throw Entity.Fault("Invalid configuration for device '{0}'.", i);
					devices.Remove(old);
					foreach (VirtualDevice d in devices)
						if (d is VirtualController && d.key == old.controllerKey)
							((VirtualController)d).device = Array.FindAll(((VirtualController)d).device, delegate(int k) { return k != old.key; });
					continue;
				}
				change = (VirtualDeviceConfigSpec)Entity.Copy(change);
				int key = NewKey(change.device, devices);
				if (change.device is VirtualController)
				{
					keys[change.device.key] = key;
					((VirtualController)change.device).device = new int[0];
				}
				change.device.key = key;
				devices.Add(change.device);
				added.Add(change);
			}
			for (int i = 0; i < added.Count; i++)
				Attach(vm, added[i], devices, keys, created, i);
			foreach (Tuple<Datastore, string, long> file in created)
				file.Item1.Add(file.Item2, file.Item3, null);
			vm.Config.hardware.device = devices.ToArray();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Finds every named traversal of a filter, so that a SelectionSpec can name one.
		/// </summary>
		private static void NameTraversals(SelectionSpec[] set, Dictionary<string, TraversalSpec> named)
		{
			foreach (SelectionSpec selection in set ?? new SelectionSpec[0])
			{
				TraversalSpec traversal = selection as TraversalSpec;
				if (traversal == null || (traversal.name != null && named.ContainsKey(traversal.name)))
					continue;
				if (traversal.name != null)
					named[traversal.name] = traversal;
				NameTraversals(traversal.selectSet, named);
			}
		}

		/// <summary>
		/// Follows the traversals that apply to <paramref name="entity"/>'s type and gathers every object reached.
		/// </summary>
		private void Traverse(Entity entity, SelectionSpec[] set, Dictionary<string, TraversalSpec> named, List<Entity> found, HashSet<string> seen)
		{
			foreach (SelectionSpec selection in set ?? new SelectionSpec[0])
			{
				TraversalSpec traversal = selection as TraversalSpec;
				if (traversal == null && selection != null && selection.name != null)
					named.TryGetValue(selection.name, out traversal);
				if (traversal == null || traversal.type != entity.Ref.type || !seen.Add(entity.Ref.Value + "/" + traversal.path))
					continue;
				foreach (ManagedObjectReference mor in entity.Follow(traversal.path))
				{
					Entity next;
					if (!objects.TryGetValue(mor.Value, out next))
						continue;
					if (!found.Contains(next))
						found.Add(next);
					Traverse(next, traversal.selectSet, named, found, seen);
				}
			}
		}

		private T Add<T>(T entity) where T : Entity
		{
			objects[entity.Ref.Value] = entity;
			return entity;
		}

		private Vm Register(Vm vm)
		{
			vmFolder.Children.Add(Add(vm));
			return vm;
		}

		private void CheckName(string name)
		{
			foreach (Entity other in vmFolder.Children)
				if (other.Name == name)
					throw Entity.Fault("The name '{0}' already exists.", name);
		}

		private static bool Under(string path, string folder)
		{
			return path.Length > 0 && (folder.Length == 0 || path.StartsWith(folder + "/", StringComparison.Ordinal));
		}

		private static string Path(string folder, string file)
		{
			return folder.Length == 0 ? file : folder + "/" + file;
		}

		/// <summary>
		/// The files of a disk: its descriptor and, for a flat disk, its data file "name-flat.vmdk".
		/// </summary>
		private static List<string> DiskFiles(Datastore store, string descriptor)
		{
			List<string> files = new List<string>();
			files.Add(descriptor);
			string flat = descriptor.EndsWith(".vmdk", StringComparison.OrdinalIgnoreCase) ? descriptor.Substring(0, descriptor.Length - 5) + "-flat.vmdk" : null;
			if (flat != null && store.Files.ContainsKey(flat))
				files.Add(flat);
			return files;
		}

		/// <summary>
		/// Puts an added device on its controller and, for a file-backed device, finds or makes its file.
		/// </summary>
		private void Attach(Vm vm, VirtualDeviceConfigSpec change, List<VirtualDevice> devices, Dictionary<int, int> keys, List<Tuple<Datastore, string, long>> created, int index)
		{
			VirtualDevice device = change.device;
			if (device.controllerKeySpecified)
			{
				int controllerKey;
				if (!keys.TryGetValue(device.controllerKey, out controllerKey))
					controllerKey = device.controllerKey;
				VirtualController controller = devices.Find(delegate(VirtualDevice d) { return d.key == controllerKey; }) as VirtualController;
				if (controller == null)
					throw Entity.Fault("Invalid configuration for device '{0}'.", index);
				int limit = controller is VirtualSCSIController ? 16 : 2;
				List<int> units = new List<int>();
				foreach (VirtualDevice d in devices)
					if (d != device && d.controllerKeySpecified && d.controllerKey == controllerKey)
						units.Add(d.unitNumber);
				if (!device.unitNumberSpecified)
					for (device.unitNumber = 0; units.Contains(device.unitNumber) || (limit == 16 && device.unitNumber == 7); device.unitNumber++) { }
				if (units.Contains(device.unitNumber) || device.unitNumber >= limit || (limit == 16 && device.unitNumber == 7))
					throw Entity.Fault("Invalid configuration for device '{0}'.", index);
				device.controllerKey = controllerKey;
				device.unitNumberSpecified = true;
				controller.device = Append(controller.device, device.key);
			}
			VirtualDeviceFileBackingInfo backing = device.backing as VirtualDeviceFileBackingInfo;
			if (backing != null)
			{
				string relative = "";
				Datastore store = string.IsNullOrEmpty(backing.fileName) ? vm.Store : Resolve(backing.fileName, out relative);
				bool create = change.fileOperationSpecified && change.fileOperation == VirtualDeviceConfigSpecFileOperation.create;
				for (int n = 0; create && relative.Length == 0; n++)
				{
					string name = Path(vm.Folder, vm.Config.name + (n == 0 ? "" : "_" + n) + ".vmdk");
					if (!store.Files.ContainsKey(name) && !created.Exists(delegate(Tuple<Datastore, string, long> f) { return f.Item1 == store && f.Item2 == name; }))
						relative = name;
				}
				if (create && (store.Files.ContainsKey(relative) || created.Exists(delegate(Tuple<Datastore, string, long> f) { return f.Item1 == store && f.Item2 == relative; })))
					throw Entity.Fault("Cannot complete the operation because the file or folder {0} already exists", store.PathOf(relative));
				if (!create && !store.Files.ContainsKey(relative))
					throw Entity.Fault("File {0} was not found", store.PathOf(relative));
				VirtualDisk disk = device as VirtualDisk;
				if (create)
				{
					bool flat = backing is VirtualDiskFlatVer2BackingInfo && relative.EndsWith(".vmdk", StringComparison.OrdinalIgnoreCase);
					long size = disk == null ? 0 : disk.capacityInKB * 1024;
					created.Add(Tuple.Create(store, relative, flat ? 512 : size));
					if (flat)
						created.Add(Tuple.Create(store, relative.Substring(0, relative.Length - 5) + "-flat.vmdk", size));
				}
				else if (disk != null && disk.capacityInKB == 0)
				{
					List<string> files = DiskFiles(store, relative);
					disk.capacityInKB = store.Files[files[files.Count - 1]].Size / 1024;
				}
				backing.fileName = store.PathOf(relative);
				backing.datastore = store.Ref;
			}
			device.deviceInfo = new Description();
			device.deviceInfo.label = Label(device, devices);
		}

		private static int[] Append(int[] keys, int key)
		{
			List<int> list = new List<int>(keys ?? new int[0]);
			list.Add(key);
			return list.ToArray();
		}

		/// <summary>
		/// A free key in the range the server gives to devices of this kind.
		/// </summary>
		private static int NewKey(VirtualDevice device, List<VirtualDevice> devices)
		{
			int key = device is VirtualSCSIController ? 1000 : device is VirtualDisk ? 2000 : device is VirtualCdrom ? 3000
				: device is VirtualEthernetCard ? 4000 : device is VirtualFloppy ? 8000 : 100;
			while (devices.Exists(delegate(VirtualDevice d) { return d.key == key; }))
				key++;
			return key;
		}

		private static string Label(VirtualDevice device, List<VirtualDevice> devices)
		{
			if (device is VirtualSCSIController)
				return "SCSI Controller " + ((VirtualSCSIController)device).busNumber;
			string kind = device is VirtualDisk ? "Hard Disk " : device is VirtualCdrom ? "CD/DVD Drive " : device is VirtualFloppy ? "Floppy Drive "
				: device is VirtualEthernetCard ? "Network Adapter " : "Device ";
			int n = 0;
			foreach (VirtualDevice d in devices)
				if (d != device && d.deviceInfo != null && d.deviceInfo.label.StartsWith(kind))
					n++;
			return kind + (n + 1);
		}

		private static VirtualController Controller(int key, int bus, string label)
		{
			VirtualController controller = new VirtualController();
			controller.key = key;
			controller.busNumber = bus;
			controller.device = new int[0];
			controller.deviceInfo = new Description();
			controller.deviceInfo.label = label;
			return controller;
		}

		private static DatastoreInfo Describe(DatastoreInfo info, string host, string name)
		{
			info.name = name;
			info.url = "/vmfs/volumes/" + NameUuid(host + "/" + name).ToString("N").Substring(0, 8) + "-" + name;
			if (info is VmfsDatastoreInfo)
				info.maxFileSize = (long)((VmfsDatastoreInfo)info).vmfs.blockSizeMb * ((VmfsDatastoreInfo)info).vmfs.maxBlocks << 20;
			return info;
		}

		/// <summary>
		/// A uuid that stays the same for the same name, so the host keeps its hardware id from run to run.
		/// </summary>
		private static Guid NameUuid(string name)
		{
			using (MD5 md5 = MD5.Create())
				return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant())));
		}
		#endregion
	}
}

// Stand-in for VMware's VimApi (the wsdl.exe proxy of the VI SDK web service): the data objects and
// enumerations that the callers use, with the same names, fields and types. Only the members called are here.

namespace VimApi
{
	#region Property collector

	/// <summary>Reference to a managed object on the server: its type and its id.</summary>
	public class ManagedObjectReference
	{
		public string type;
		public string Value;
	}

	/// <summary>What RetrieveProperties collects: where to start and which properties of which types.</summary>
	public class PropertyFilterSpec
	{
		public PropertySpec[] propSet;
		public ObjectSpec[] objectSet;
	}

	/// <summary>The properties (dotted paths) wanted of the objects of one type.</summary>
	public class PropertySpec
	{
		public string type;
		public bool all;
		public string[] pathSet;
	}

	/// <summary>A starting object and the traversals that lead on from it.</summary>
	public class ObjectSpec
	{
		public ManagedObjectReference obj;
		public bool skip;
		public SelectionSpec[] selectSet;
	}

	/// <summary>Names a traversal (a TraversalSpec of that name elsewhere in the filter).</summary>
	public class SelectionSpec
	{
		public string name;
	}

	/// <summary>Follows the property <see cref="path"/> of objects of <see cref="type"/> to more objects.</summary>
	public class TraversalSpec : SelectionSpec
	{
		public string type;
		public string path;
		public bool skip;
		public SelectionSpec[] selectSet;
	}

	/// <summary>The properties collected of one object.</summary>
	public class ObjectContent
	{
		public ManagedObjectReference obj;
		public DynamicProperty[] propSet;
	}

	/// <summary>One collected property: its path and its value.</summary>
	public class DynamicProperty
	{
		public string name;
		public object val;
	}

	/// <summary>The service's managers and the root of its inventory.</summary>
	public class ServiceContent
	{
		public ManagedObjectReference rootFolder;
		public ManagedObjectReference propertyCollector;
		public ManagedObjectReference sessionManager;
		public ManagedObjectReference searchIndex;
		public ManagedObjectReference accountManager;
	}

	#endregion

	#region Tasks

	/// <summary>The state and the result of a task.</summary>
	public class TaskInfo
	{
		public TaskInfoState state;
		public object result;
	}

	public enum TaskInfoState
	{
		queued,
		running,
		success,
		error
	}

	#endregion

	#region Host

	/// <summary>Summary of a host: its product and its hardware.</summary>
	public class HostListSummary
	{
		public HostConfigSummary config;
		public HostHardwareSummary hardware;
	}

	public class HostConfigSummary
	{
		public AboutInfo product;
	}

	public class AboutInfo
	{
		public string version;
	}

	public class HostHardwareSummary
	{
		public string uuid;
		public short numCpuPkgs;
		public short numCpuCores;
	}

	/// <summary>A local account to create on the host.</summary>
	public class HostPosixAccountSpec
	{
		public string id;
		public string password;
		public string description;
		public bool shellAccess;
		public bool shellAccessSpecified;
	}

	/// <summary>What a host offers to its virtual machines: networks, memory, disks for raw mapping.</summary>
	public class ConfigTarget
	{
		public VirtualMachineNetworkInfo[] network;
		public VirtualMachineScsiDiskDeviceInfo[] scsiDisk;
		public int maxMemMBOptimalPerf;
	}

	public class VirtualMachineNetworkInfo
	{
		public NetworkSummary network;
	}

	public class NetworkSummary
	{
		public string name;
		public bool accessible;
	}

	public class VirtualMachineScsiDiskDeviceInfo
	{
		public HostScsiDisk disk;
	}

	/// <summary>A SCSI disk (LUN) of the host: its names and its size.</summary>
	public class HostScsiDisk
	{
		public string canonicalName;
		public string deviceName;
		public HostDiskDimensionsLba capacity;
	}

	/// <summary>A disk's size as a count of blocks of a size.</summary>
	public class HostDiskDimensionsLba
	{
		public int blockSize;
		public long block;
	}

	#endregion

	#region Datastores

	/// <summary>A datastore: its name, its url (/vmfs/volumes/...), its free space when last refreshed.</summary>
	public class DatastoreInfo
	{
		public string name;
		public string url;
		public long freeSpace;
		public long maxFileSize;
	}

	public class VmfsDatastoreInfo : DatastoreInfo
	{
		public HostVmfsVolume vmfs;
	}

	public class HostVmfsVolume
	{
		public int blockSizeMb;
		public int maxBlocks;
	}

	public class LocalDatastoreInfo : DatastoreInfo
	{
	}

	public class NasDatastoreInfo : DatastoreInfo
	{
	}

	/// <summary>What to look for in a datastore search; an empty spec finds every file.</summary>
	public class HostDatastoreBrowserSearchSpec
	{
	}

	/// <summary>The files found in one folder of a datastore ("[datastore] folder").</summary>
	public class HostDatastoreBrowserSearchResults
	{
		public string folderPath;
		public FileInfo[] file;
	}

	/// <summary>A file found by a datastore search; its path is relative to the folder.</summary>
	public class FileInfo
	{
		public string path;
	}

	#endregion

	#region Virtual machines

	/// <summary>A new virtual machine, or a change of one.</summary>
	public class VirtualMachineConfigSpec
	{
		public string name;
		public string annotation;
		public string guestId;
		public int numCPUs;
		public bool numCPUsSpecified;
		public long memoryMB;
		public bool memoryMBSpecified;
		public VirtualMachineFileInfo files;
		public VirtualDeviceConfigSpec[] deviceChange;
	}

	/// <summary>Where a virtual machine's files are: "[datastore] folder/name.vmx".</summary>
	public class VirtualMachineFileInfo
	{
		public string vmPathName;
		public string suspendDirectory;
	}

	/// <summary>The configuration of a virtual machine.</summary>
	public class VirtualMachineConfigInfo
	{
		public string name;
		public string uuid;
		public VirtualMachineFileInfo files;
		public VirtualHardware hardware;
	}

	public class VirtualHardware
	{
		public VirtualDevice[] device;
	}

	/// <summary>The defaults of a new virtual machine on a host.</summary>
	public class VirtualMachineConfigOption
	{
		public VirtualDevice[] defaultDevice;
	}

	public enum VirtualMachinePowerState
	{
		poweredOff,
		poweredOn,
		suspended
	}

	#endregion

	#region Devices

	/// <summary>Adds or removes a device; can create its file.</summary>
	public class VirtualDeviceConfigSpec
	{
		public VirtualDeviceConfigSpecOperation operation;
		public bool operationSpecified;
		public VirtualDeviceConfigSpecFileOperation fileOperation;
		public bool fileOperationSpecified;
		public VirtualDevice device;
	}

	public enum VirtualDeviceConfigSpecOperation
	{
		add,
		remove
	}

	public enum VirtualDeviceConfigSpecFileOperation
	{
		create
	}

	/// <summary>A device of a virtual machine, known by its key; a controller holds it at a unit number.</summary>
	public class VirtualDevice
	{
		public int key;
		public Description deviceInfo;
		public VirtualDeviceBackingInfo backing;
		public VirtualDeviceConnectInfo connectable;
		public int controllerKey;
		public bool controllerKeySpecified;
		public int unitNumber;
		public bool unitNumberSpecified;
	}

	public class Description
	{
		public string label;
	}

	public class VirtualDeviceConnectInfo
	{
		public bool startConnected;
		public bool allowGuestControl;
		public bool connected;
	}

	public class VirtualDisk : VirtualDevice
	{
		public long capacityInKB;
	}

	public class VirtualCdrom : VirtualDevice
	{
	}

	public class VirtualFloppy : VirtualDevice
	{
	}

	public class VirtualEthernetCard : VirtualDevice
	{
		public string addressType;
	}

	public class VirtualPCNet32 : VirtualEthernetCard
	{
	}

	public class VirtualE1000 : VirtualEthernetCard
	{
	}

	/// <summary>A controller: its bus number and the keys of the devices on it.</summary>
	public class VirtualController : VirtualDevice
	{
		public int busNumber;
		public int[] device;
	}

	public class VirtualSCSIController : VirtualController
	{
		public VirtualSCSISharing sharedBus;
	}

	public class VirtualBusLogicController : VirtualSCSIController
	{
	}

	public class VirtualLsiLogicController : VirtualSCSIController
	{
	}

	public enum VirtualSCSISharing
	{
		noSharing
	}

	#endregion

	#region Device backings

	public class VirtualDeviceBackingInfo
	{
	}

	/// <summary>A backing by a file on a datastore: "[datastore] folder/file".</summary>
	public class VirtualDeviceFileBackingInfo : VirtualDeviceBackingInfo
	{
		public string fileName;
		public ManagedObjectReference datastore;
	}

	public class VirtualDiskFlatVer2BackingInfo : VirtualDeviceFileBackingInfo
	{
		public string diskMode;
	}

	public class VirtualDiskRawDiskMappingVer1BackingInfo : VirtualDeviceFileBackingInfo
	{
		public string diskMode;
	}

	/// <summary>A backing by a device of the host (a network, a floppy drive).</summary>
	public class VirtualDeviceDeviceBackingInfo : VirtualDeviceBackingInfo
	{
		public string deviceName;
	}

	public class VirtualFloppyDeviceBackingInfo : VirtualDeviceDeviceBackingInfo
	{
	}

	public class VirtualEthernetCardNetworkBackingInfo : VirtualDeviceDeviceBackingInfo
	{
	}

	/// <summary>A backing by a device of the client's machine.</summary>
	public class VirtualDeviceRemoteDeviceBackingInfo : VirtualDeviceBackingInfo
	{
		public string deviceName;
	}

	public class VirtualCdromRemotePassthroughBackingInfo : VirtualDeviceRemoteDeviceBackingInfo
	{
		public bool exclusive;
	}

	#endregion
}

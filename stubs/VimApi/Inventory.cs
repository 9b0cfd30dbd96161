// Stand-in for the inventory of an ESX host (part of the VimApi stand-in): the managed objects that the
// VI SDK names by ManagedObjectReference, each with its properties, and the files of a datastore.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.Services.Protocols;

namespace VimApi
{
	/// <summary>
	/// A managed object of the in-memory host: its reference and its properties by name.
	/// </summary>
	internal class Entity
	{
		#region Public Fields
		public readonly ManagedObjectReference Ref;
		public readonly Dictionary<string, object> Props = new Dictionary<string, object>();
		public readonly List<Entity> Children = new List<Entity>();
		#endregion

		public Entity(string type, string id, string name)
		{
			Ref = new ManagedObjectReference();
			Ref.type = type;
			Ref.Value = id;
			if (name != null)
				Props["name"] = name;
		}

		#region Public Properties
		public string Name
		{
			get { return (string)Props["name"]; }
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Value of a property path ("config.uuid", "runtime.powerState"), or null when it is unset.
		/// </summary>
		public object Get(string path)
		{
			if (path == "childEntity")
				return Refs(Children);
			object value;
			if (Props.TryGetValue(path, out value))
				return value;
			for (int dot = path.LastIndexOf('.'); dot > 0; dot = path.LastIndexOf('.', dot - 1))
			{
				if (!Props.TryGetValue(path.Substring(0, dot), out value))
					continue;
				foreach (string part in path.Substring(dot + 1).Split('.'))
				{
					FieldInfo field = value == null ? null : value.GetType().GetField(part);
					value = field == null ? null : field.GetValue(value);
				}
				return value;
			}
			return null;
		}

		/// <summary>
		/// The objects that the property <paramref name="path"/> refers to (one reference or an array of them).
		/// </summary>
		public IEnumerable<ManagedObjectReference> Follow(string path)
		{
			object value = Get(path);
			if (value is ManagedObjectReference)
				return new ManagedObjectReference[] { (ManagedObjectReference)value };
			return value as ManagedObjectReference[] ?? new ManagedObjectReference[0];
		}

		public static ManagedObjectReference[] Refs(IList<Entity> entities)
		{
			ManagedObjectReference[] refs = new ManagedObjectReference[entities.Count];
			for (int i = 0; i < refs.Length; i++)
				refs[i] = entities[i].Ref;
			return refs;
		}

		/// <summary>
		/// A copy of a data object, as the client gets it off the wire: changing one does not change the other.
		/// </summary>
		public static object Copy(object value)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Copy(array.GetValue(i)), i);
				return copy;
			}
			object result = Activator.CreateInstance(value.GetType());
			foreach (FieldInfo field in value.GetType().GetFields())
				field.SetValue(result, Copy(field.GetValue(value)));
			return result;
		}

		/// <summary>
		/// A fault of the server, as the proxy raises it.
		/// </summary>
		public static SoapException Fault(string message, params object[] args)
		{
			return new SoapException(string.Format(message, args), SoapException.ServerFaultCode);
		}
		#endregion
	}

	/// <summary>
	/// A virtual machine: its configuration and its power state. Its .vmx file holds the same configuration.
	/// </summary>
	internal class Vm : Entity
	{
		public readonly VirtualMachineConfigInfo Config;
		public readonly Datastore Store;
		public readonly string Folder;
		public int Snapshots;

		public Vm(string id, VirtualMachineConfigInfo config, Datastore store, string folder)
			: base("VirtualMachine", id, config.name)
		{
			Config = config;
			Store = store;
			Folder = folder;
			Props["config"] = config;
			State = VirtualMachinePowerState.poweredOff;
			Props["runtime.toolsInstallerMounted"] = false;
		}

		public VirtualMachinePowerState State
		{
			get { return (VirtualMachinePowerState)Props["runtime.powerState"]; }
			set { Props["runtime.powerState"] = value; }
		}

		/// <summary>
		/// Raises InvalidPowerState unless the machine is in <paramref name="state"/>.
		/// </summary>
		public void Require(VirtualMachinePowerState state)
		{
			if (State != state)
				throw Fault("The attempted operation cannot be performed in the current state ({0}).", State);
		}
	}

	/// <summary>
	/// A datastore: its folders and files (path relative to the datastore, size, and the configuration of a .vmx).
	/// </summary>
	internal class Datastore : Entity
	{
		public readonly long Capacity;
		public readonly DatastoreInfo Info;
		public readonly SortedDictionary<string, DsFile> Files = new SortedDictionary<string, DsFile>(StringComparer.Ordinal);
		public readonly HashSet<string> Folders = new HashSet<string>();

		public Datastore(string id, DatastoreInfo info, long capacity, ManagedObjectReference browser)
			: base("Datastore", id, info.name)
		{
			Info = info;
			Capacity = capacity;
			Props["info"] = info;
			Props["browser"] = browser;
			Refresh();
		}

		public string PathOf(string relative)
		{
			return "[" + Name + "] " + relative;
		}

		/// <summary>
		/// Takes the free space into the datastore's info.
		/// </summary>
		public void Refresh()
		{
			long used = 0;
			foreach (DsFile file in Files.Values)
				used += file.Size;
			Info.freeSpace = Capacity - used;
		}

		public bool FolderExists(string folder)
		{
			if (folder.Length == 0 || Folders.Contains(folder))
				return true;
			foreach (string path in Files.Keys)
				if (path.StartsWith(folder + "/", StringComparison.Ordinal))
					return true;
			return false;
		}

		public void Add(string path, long size, VirtualMachineConfigInfo vmx)
		{
			if (Files.ContainsKey(path))
				throw Fault("Cannot complete the operation because the file or folder {0} already exists", PathOf(path));
			DsFile file = new DsFile();
			file.Size = size;
			file.Vmx = vmx;
			Files[path] = file;
		}

		/// <summary>
		/// Deletes a file, or a folder with all it holds.
		/// </summary>
		public void Delete(string path)
		{
			if (Files.Remove(path))
				return;
			if (path.Length == 0 || !FolderExists(path))
				throw Fault("File {0} was not found", PathOf(path));
			foreach (string file in new List<string>(Files.Keys))
				if (file.StartsWith(path + "/", StringComparison.Ordinal))
					Files.Remove(file);
			Folders.RemoveWhere(delegate(string f) { return f == path || f.StartsWith(path + "/", StringComparison.Ordinal); });
		}
	}

	internal class DsFile
	{
		public long Size;
		public VirtualMachineConfigInfo Vmx;
	}
}

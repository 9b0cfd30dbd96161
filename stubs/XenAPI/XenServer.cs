// Stands in for XenAPI (the XenServer C# SDK) and for the XenServer behind it. Written from the calls that
// 009_SharedCore and 005_valmezo make: this class is the XenServer, kept in memory by the process. It answers at
// the address VALMEZO_XEN_HOST (127.0.0.1) to root with the password VALMEZO_XEN_PASSWORD (else
// VALMEZO_SSH_PASSWORD, else valmezo-test), and starts with a plain inventory: one host with four CPUs and 8 GB,
// the SRs "Local storage" (lvm, 500 GB) and "ISO library" (iso), and one network.
using System;
using System.Collections.Generic;
using System.Net;

namespace XenAPI
{
	/// <summary>
	/// The in-memory XenServer: every object by its opaque reference and uuid, in the order of creation.
	/// </summary>
	internal sealed class XenServer
	{
		#region Private Fields
		private static readonly object Sync = new object();
		private static XenServer instance;

		private readonly List<Entry> entries = new List<Entry>();
		#endregion

		private sealed class Entry
		{
			public string Ref;
			public string Uuid;
			public object Record;
		}

		private XenServer(string password)
		{
			Password = password;
			Add(new Host());
			for (int i = 0; i < 4; i++)
			{
				Add(new Host_cpu());
			}
			Add(new Host_metrics { memory_total = 8L << 30 });
			Add(new SR { name_label = "Local storage", type = "lvm", physical_size = 500L << 30, allowed_operations = { storage_operations.vdi_create } });
			Add(new SR { name_label = "ISO library", type = "iso", physical_size = 10L << 30 });
			Add(new Network { name_label = "Pool-wide network associated with eth0" });
		}

		/// <summary>
		/// The root password of the server.
		/// </summary>
		public string Password { get; private set; }

		/// <summary>
		/// The server that answers at the given address; a WebException as from an unreachable host otherwise.
		/// </summary>
		public static XenServer At(string host)
		{
			if (!string.Equals(host, Setting("VALMEZO_XEN_HOST", "127.0.0.1"), StringComparison.OrdinalIgnoreCase))
			{
				throw new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure);
			}
			lock (Sync)
			{
				if (instance == null)
				{
					instance = new XenServer(Setting("VALMEZO_XEN_PASSWORD", Setting("VALMEZO_SSH_PASSWORD", "valmezo-test")));
				}
				return instance;
			}
		}

		private static string Setting(string name, string defaultValue)
		{
			return Environment.GetEnvironmentVariable(name) ?? defaultValue;
		}

		/// <summary>
		/// Stores a new object and returns its reference.
		/// </summary>
		public XenRef<T> Add<T>(T record)
		{
			lock (this)
			{
				Entry entry = new Entry { Ref = "OpaqueRef:" + Guid.NewGuid(), Uuid = Guid.NewGuid().ToString(), Record = record };
				entries.Add(entry);
				return new XenRef<T>(entry.Ref);
			}
		}

		/// <summary>
		/// The object of the reference; HANDLE_INVALID when there is none of that class.
		/// </summary>
		public T Get<T>(string opaqueRef)
		{
			return (T)Find<T>(opaqueRef).Record;
		}

		/// <summary>
		/// The uuid of the object of the reference.
		/// </summary>
		public string Uuid<T>(string opaqueRef)
		{
			return Find<T>(opaqueRef).Uuid;
		}

		/// <summary>
		/// The reference of the object with the uuid; UUID_INVALID when there is none of that class.
		/// </summary>
		public XenRef<T> ByUuid<T>(string uuid)
		{
			lock (this)
			{
				Entry entry = entries.Find(e => e.Record is T && e.Uuid == uuid);
				if (entry == null)
				{
					throw new Failure("UUID_INVALID", typeof(T).Name, uuid);
				}
				return new XenRef<T>(entry.Ref);
			}
		}

		/// <summary>
		/// The references of the objects of the class that match.
		/// </summary>
		public List<XenRef<T>> All<T>(Predicate<T> match)
		{
			lock (this)
			{
				List<XenRef<T>> refs = new List<XenRef<T>>();
				foreach (Entry entry in entries)
				{
					if (entry.Record is T && (match == null || match((T)entry.Record)))
					{
						refs.Add(new XenRef<T>(entry.Ref));
					}
				}
				return refs;
			}
		}

		/// <summary>
		/// Removes the object of the reference.
		/// </summary>
		public void Remove<T>(string opaqueRef)
		{
			lock (this)
			{
				entries.Remove(Find<T>(opaqueRef));
			}
		}

		private Entry Find<T>(string opaqueRef)
		{
			lock (this)
			{
				Entry entry = entries.Find(e => e.Record is T && e.Ref == opaqueRef);
				if (entry == null)
				{
					throw new Failure("HANDLE_INVALID", typeof(T).Name, opaqueRef ?? "OpaqueRef:NULL");
				}
				return entry;
			}
		}
	}

	/// <summary>
	/// An error that the XenServer returns: its code and parameters.
	/// </summary>
	internal sealed class Failure : Exception
	{
		public Failure(params string[] errorDescription) : base(string.Join(" ", errorDescription))
		{
		}
	}
}

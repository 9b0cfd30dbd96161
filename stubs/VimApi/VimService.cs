// Stand-in for VimApi.VimService, the VI SDK web-service proxy: the same calls, answered by the in-memory
// ESX host that the host name of Url names (any host name answers; the url's path must be /sdk).
using System;
using System.Net;
using System.Web.Services.Protocols;

namespace VimApi
{
	/// <summary>
	/// The VI SDK service of an ESX host. Faults come as <see cref="SoapException"/>, as from the proxy; a task
	/// runs to its end before its call returns, and ends in error when its work meets a fault.
	/// </summary>
	public class VimService : IDisposable
	{
		#region Private Fields
		private bool loggedIn;
		#endregion

		#region Public Properties
		/// <summary>The service url, https://&lt;host&gt;/sdk.</summary>
		public string Url { get; set; }
		/// <summary>
		/// CookieContainer is never read in this stub; the session is the loggedIn flag of this
		/// instance. With the real proxy, the session cookie kept in the container is what carries
		/// the login.
		/// </summary>
		public CookieContainer CookieContainer { get; set; }
		/// <summary>
		/// This stub stores Timeout but never reads it, whereas the real proxy uses it as the
		/// request timeout in milliseconds.
		/// </summary>
		public int Timeout { get; set; }
		#endregion

		#region Session

		public ServiceContent RetrieveServiceContent(ManagedObjectReference _this)
		{
			EsxHost host = Host();
			lock (host)
			{
				host.Get<Entity>(_this, "ServiceInstance");
				return (ServiceContent)Entity.Copy(host.Content);
			}
		}

		public void Login(ManagedObjectReference _this, string userName, string password, string locale)
		{
			EsxHost host = Host();
			lock (host)
			{
				host.Get<Entity>(_this, "SessionManager");
				host.Login(userName, password);
				loggedIn = true;
			}
		}

		public void Logout(ManagedObjectReference _this)
		{
			EsxHost host = Session();
			lock (host)
				host.Get<Entity>(_this, "SessionManager");
			loggedIn = false;
		}

		public void CreateUser(ManagedObjectReference _this, HostPosixAccountSpec user)
		{
			EsxHost host = Session();
			lock (host)
			{
				host.Get<Entity>(_this, "HostLocalAccountManager");
				host.CreateUser(user);
			}
		}

		public void Dispose()
		{
			loggedIn = false;
		}
		#endregion

		#region Inventory

		public ObjectContent[] RetrieveProperties(ManagedObjectReference _this, PropertyFilterSpec[] specSet)
		{
			EsxHost host = Session();
			lock (host)
			{
				host.Get<Entity>(_this, "PropertyCollector");
				return host.Collect(specSet);
			}
		}

		public ManagedObjectReference FindByUuid(ManagedObjectReference _this, ManagedObjectReference datacenter, string uuid, bool vmSearch)
		{
			EsxHost host = Session();
			lock (host)
			{
				host.Get<Entity>(_this, "SearchIndex");
				if (datacenter != null)
					host.Get<Entity>(datacenter, "Datacenter");
				return host.FindByUuid(uuid, vmSearch);
			}
		}

		public ConfigTarget QueryConfigTarget(ManagedObjectReference _this, ManagedObjectReference host)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				esx.Get<Entity>(_this, "EnvironmentBrowser");
				return esx.QueryConfigTarget();
			}
		}

		public VirtualMachineConfigOption QueryConfigOption(ManagedObjectReference _this, string key, ManagedObjectReference host)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				esx.Get<Entity>(_this, "EnvironmentBrowser");
				VirtualMachineConfigOption option = new VirtualMachineConfigOption();
				option.defaultDevice = EsxHost.DefaultDevices();
				return option;
			}
		}
		#endregion

		#region Virtual machines

		public ManagedObjectReference CreateVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec config, ManagedObjectReference pool, ManagedObjectReference host)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				esx.Get<Entity>(_this, "Folder");
				esx.Get<Entity>(pool, "ResourcePool");
				VirtualMachineConfigSpec spec = (VirtualMachineConfigSpec)Entity.Copy(config);
				return esx.RunTask(delegate { return esx.CreateVM(spec); });
			}
		}

		public ManagedObjectReference RegisterVM_Task(ManagedObjectReference _this, string path, string name, bool asTemplate, ManagedObjectReference pool, ManagedObjectReference host)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				esx.Get<Entity>(_this, "Folder");
				esx.Get<Entity>(pool, "ResourcePool");
				return esx.RunTask(delegate { return esx.RegisterVM(path, name); });
			}
		}

		public ManagedObjectReference ReconfigVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec spec)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				Vm vm = esx.Get<Vm>(_this, "VirtualMachine");
				VirtualMachineConfigSpec copy = (VirtualMachineConfigSpec)Entity.Copy(spec);
				// Only the deviceChange list of the spec is applied here; the real ReconfigVM_Task
				// also applies the spec's other settings.
				return esx.RunTask(delegate { esx.ChangeDevices(vm, copy.deviceChange); return null; });
			}
		}

		public ManagedObjectReference PowerOnVM_Task(ManagedObjectReference _this, ManagedObjectReference host)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				Vm vm = esx.Get<Vm>(_this, "VirtualMachine");
				return esx.RunTask(delegate { esx.PowerOn(vm); return null; });
			}
		}

		public ManagedObjectReference PowerOffVM_Task(ManagedObjectReference _this)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				Vm vm = esx.Get<Vm>(_this, "VirtualMachine");
				return esx.RunTask(delegate { esx.PowerOff(vm, VirtualMachinePowerState.poweredOff); return null; });
			}
		}

		public ManagedObjectReference SuspendVM_Task(ManagedObjectReference _this)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				Vm vm = esx.Get<Vm>(_this, "VirtualMachine");
				return esx.RunTask(delegate { esx.PowerOff(vm, VirtualMachinePowerState.suspended); return null; });
			}
		}

		public ManagedObjectReference CreateSnapshot_Task(ManagedObjectReference _this, string name, string description, bool memory, bool quiesce)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				Vm vm = esx.Get<Vm>(_this, "VirtualMachine");
				return esx.RunTask(delegate { return esx.CreateSnapshot(vm, name); });
			}
		}

		public ManagedObjectReference Destroy_Task(ManagedObjectReference _this)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				Vm vm = esx.Get<Vm>(_this, "VirtualMachine");
				return esx.RunTask(delegate { esx.Destroy(vm); return null; });
			}
		}

		public void UnregisterVM(ManagedObjectReference _this)
		{
			EsxHost esx = Session();
			lock (esx)
				esx.UnregisterVM(esx.Get<Vm>(_this, "VirtualMachine"));
		}

		public void MountToolsInstaller(ManagedObjectReference _this)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				Vm vm = esx.Get<Vm>(_this, "VirtualMachine");
				vm.Require(VirtualMachinePowerState.poweredOn);
				vm.Props["runtime.toolsInstallerMounted"] = true;
			}
		}

		public void UnmountToolsInstaller(ManagedObjectReference _this)
		{
			EsxHost esx = Session();
			lock (esx)
				esx.Get<Vm>(_this, "VirtualMachine").Props["runtime.toolsInstallerMounted"] = false;
		}
		#endregion

		#region Datastores

		public ManagedObjectReference SearchDatastoreSubFolders_Task(ManagedObjectReference _this, string datastorePath, HostDatastoreBrowserSearchSpec searchSpec)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				esx.Get<Entity>(_this, "HostDatastoreBrowser");
				// The stub ignores searchSpec, whereas the real datastore browser filters and
				// details its results by it.
				return esx.RunTask(delegate { return esx.Search(datastorePath); });
			}
		}

		public void DeleteFile(ManagedObjectReference _this, string datastorePath)
		{
			EsxHost esx = Session();
			lock (esx)
			{
				esx.Get<Entity>(_this, "HostDatastoreBrowser");
				string relative;
				Datastore store = esx.Resolve(datastorePath, out relative);
				store.Delete(relative);
			}
		}

		public void RefreshDatastore(ManagedObjectReference _this)
		{
			EsxHost esx = Session();
			lock (esx)
				esx.Get<Datastore>(_this, "Datastore").Refresh();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// The host that the url names; a url whose path is not /sdk finds no service there.
		/// </summary>
		private EsxHost Host()
		{
			Uri uri = new Uri(Url);
			if (uri.AbsolutePath.TrimEnd('/') != "/sdk")
				throw new WebException("The remote server returned an error: (404) Not Found.", WebExceptionStatus.ProtocolError);
			return EsxHost.For(uri.Host);
		}

		/// <summary>
		/// The host, for a call that needs a logged-in session.
		/// </summary>
		private EsxHost Session()
		{
			if (!loggedIn)
				throw Entity.Fault("The session is not authenticated.");
			return Host();
		}
		#endregion
	}
}

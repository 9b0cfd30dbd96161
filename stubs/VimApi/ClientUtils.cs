// Stand-in for ClientUtils, the helper classes of VMware's VI SDK C# samples (AppUtil: the client's options,
// its service connection and the property-collector helpers): only the members that the callers use.
using System.Collections;
using System.Net;
using VimApi;

namespace ClientUtils
{
	/// <summary>
	/// The samples' log; the callers only hand it to <see cref="ClientInfo"/>.
	/// </summary>
	public class Log
	{
	}

	/// <summary>
	/// A client of the VI SDK: its url and credentials, its connection and the helpers over it.
	/// </summary>
	public class ClientInfo
	{
		#region Private Fields
		private string url, userName, password;
		#endregion

		public ClientInfo(Log log)
		{
			SvcUtil = new ServiceUtil(this);
		}

		#region Public Properties
		public SvcConnection Connection { get; private set; }
		public ServiceUtil SvcUtil { get; private set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// Takes the client's options; <paramref name="args"/> are the url, the user name and the password.
		/// </summary>
		public void Init(string name, int options, string logFolder, string[] args)
		{
			url = args[0];
			userName = args[1];
			password = args[2];
		}

		/// <summary>
		/// Makes the connection (not yet connected) to the service instance.
		/// </summary>
		public void InitConnection()
		{
			Connection = new SvcConnection("ServiceInstance");
		}

		internal void Connect()
		{
			Connection.Connect(url, userName, password);
		}
		#endregion
	}

	/// <summary>
	/// A connection to the VI SDK service: the service, its content and the session logged in.
	/// </summary>
	public class SvcConnection
	{
		#region Private Fields
		private readonly ManagedObjectReference svcRef = new ManagedObjectReference();
		#endregion

		public SvcConnection(string svcRefVal)
		{
			ServicePointManager.CertificatePolicy = new CertPolicy();
			svcRef.type = "ServiceInstance";
			svcRef.Value = svcRefVal;
		}

		#region Public Properties
		public VimService Service { get; private set; }
		public ServiceContent ServiceContent { get; private set; }

		public ManagedObjectReference PropCol
		{
			get { return ServiceContent.propertyCollector; }
		}

		public ManagedObjectReference Root
		{
			get { return ServiceContent.rootFolder; }
		}
		#endregion

		#region Public Methods

		public void Connect(string url, string userName, string password)
		{
			Service = new VimService();
			Service.Url = url;
			Service.CookieContainer = new CookieContainer();
			ServiceContent = Service.RetrieveServiceContent(svcRef);
			Service.Login(ServiceContent.sessionManager, userName, password, null);
		}

		public void Disconnect()
		{
			Service.Logout(ServiceContent.sessionManager);
			Service.Dispose();
		}
		#endregion
	}

	/// <summary>
	/// The samples' helpers over the property collector.
	/// </summary>
	public class ServiceUtil
	{
		#region Private Fields
		private readonly ClientInfo client;
		#endregion

		public ServiceUtil(ClientInfo client)
		{
			this.client = client;
		}

		#region Public Methods

		public void ClientConnect()
		{
			client.Connect();
		}

		public void ClientDisconnect()
		{
			client.Connection.Disconnect();
		}

		/// <summary>
		/// The objects of <paramref name="type"/> under <paramref name="root"/> (the inventory root when null),
		/// each as { reference, name }.
		/// </summary>
		public ArrayList GetDecendentMoRefs(ManagedObjectReference root, string type)
		{
			PropertyFilterSpec spec = new PropertyFilterSpec();
			spec.propSet = new PropertySpec[] { new PropertySpec() };
			spec.propSet[0].type = type;
			spec.propSet[0].pathSet = new string[] { "name" };
			spec.objectSet = new ObjectSpec[] { new ObjectSpec() };
			spec.objectSet[0].obj = root ?? client.Connection.Root;
			spec.objectSet[0].selectSet = new SelectionSpec[] {
				Traversal("visitFolders", "Folder", "childEntity", "visitFolders", "dcToHf", "dcToVmf", "crToH", "crToRp"),
				Traversal("dcToHf", "Datacenter", "hostFolder", "visitFolders"),
				Traversal("dcToVmf", "Datacenter", "vmFolder", "visitFolders"),
				Traversal("crToH", "ComputeResource", "host"),
				Traversal("crToRp", "ComputeResource", "resourcePool") };
			ArrayList result = new ArrayList();
			ObjectContent[] contents = client.Connection.Service.RetrieveProperties(client.Connection.PropCol, new PropertyFilterSpec[] { spec });
			foreach (ObjectContent content in contents ?? new ObjectContent[0])
				result.Add(new object[] { content.obj, content.propSet.Length > 0 ? content.propSet[0].val : null });
			return result;
		}

		public ManagedObjectReference GetFirstDecendentMoRef(ManagedObjectReference root, string type)
		{
			ArrayList found = GetDecendentMoRefs(root, type);
			return found.Count > 0 ? (ManagedObjectReference)((object[])found[0])[0] : null;
		}

		/// <summary>
		/// The object that the property <paramref name="propName"/> of <paramref name="objMor"/> refers to.
		/// </summary>
		public ManagedObjectReference GetMoRefProp(ManagedObjectReference objMor, string propName)
		{
			ObjectContent[] contents = GetObjectProperties(null, objMor, new string[] { propName });
			if (contents == null || contents[0].propSet.Length == 0)
				return null;
			return contents[0].propSet[0].val as ManagedObjectReference;
		}

		/// <summary>
		/// The properties <paramref name="properties"/> of one object; null for no object.
		/// </summary>
		public ObjectContent[] GetObjectProperties(ManagedObjectReference collector, ManagedObjectReference mobj, string[] properties)
		{
			if (mobj == null)
				return null;
			PropertyFilterSpec spec = new PropertyFilterSpec();
			spec.propSet = new PropertySpec[] { new PropertySpec() };
			spec.propSet[0].all = properties == null || properties.Length == 0;
			spec.propSet[0].type = mobj.type;
			spec.propSet[0].pathSet = properties;
			spec.objectSet = new ObjectSpec[] { new ObjectSpec() };
			spec.objectSet[0].obj = mobj;
			return client.Connection.Service.RetrieveProperties(collector ?? client.Connection.PropCol, new PropertyFilterSpec[] { spec });
		}
		#endregion

		#region Private Methods

		private static TraversalSpec Traversal(string name, string type, string path, params string[] next)
		{
			TraversalSpec traversal = new TraversalSpec();
			traversal.name = name;
			traversal.type = type;
			traversal.path = path;
			traversal.selectSet = new SelectionSpec[next.Length];
			for (int i = 0; i < next.Length; i++)
			{
				traversal.selectSet[i] = new SelectionSpec();
				traversal.selectSet[i].name = next[i];
			}
			return traversal;
		}
		#endregion
	}
}

using System;

using Dravelin.SharedCore.Utils;

namespace Dravelin.SharedCore.Net
{
	/// <summary>
	/// base class
	/// </summary>
	[Serializable()]
	public abstract class NetObject  
	{
		protected NetResource netResource;
		
		protected NetObject(NetResource netResource)
		{
			this.netResource = netResource;
		}

		/// <summary>
		/// Network object resource data
		/// </summary>
		public NetResource NetResource 
		{
			get {return netResource;}
		}
		
		/// <summary>
		/// Name of net object e.g. computer name / domain name ...
		/// </summary>
		public virtual string Name
		{
			get
			{
				// Throws NullReferenceException if the object was built with a null resource.
				// Subclasses may override this to supply another name.
				return netResource.RemoteName;
			}
		}

	} // end class NetObject
	//--------------------------------------------------------------------
	/// <summary>
	/// The class represents a network domain.
	/// </summary>
	[Serializable()]
	public class InvDomain : NetObject
	{
		/// <summary>
		/// Adds no behaviour of its own; the type alone marks the resource as a domain.
		/// </summary>
		public InvDomain(NetResource netResource): base(netResource)
		{
		}
	}
	//---------------------------------------------------------------------
}

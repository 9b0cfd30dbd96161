// Stands in for XenAPI (the XenServer C# SDK): a reference to an object of the in-memory XenServer.
namespace XenAPI
{
	/// <summary>
	/// The opaque reference of a server object of class T; it passes wherever a reference string is taken.
	/// </summary>
	public class XenRef<T>
	{
		internal XenRef(string opaqueRef)
		{
			ServerOpaqueRef = opaqueRef;
		}

		/// <summary>
		/// The reference, "OpaqueRef:NULL" for none.
		/// </summary>
		public string ServerOpaqueRef { get; private set; }

		public static implicit operator string(XenRef<T> xenRef)
		{
			return xenRef == null ? null : xenRef.ServerOpaqueRef;
		}
	}
}

namespace Dravelin.SharedCore.Net
{
	/// <summary>
	/// Represent wrapper for shared folder on remote machine
	/// </summary>
	public class SharedFolder : NetObject
	{
		/// <summary>
		/// Creates an instance of <see cref="SharedFolder"/>
		/// </summary>
		/// <param name="netResource">Nativew network resource that descibed this folder</param>
		public SharedFolder(NetResource netResource) : base(netResource) {}
	}
}

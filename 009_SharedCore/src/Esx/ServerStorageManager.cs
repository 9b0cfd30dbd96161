using System.IO;
using System.Security.Cryptography;

using Dravelin.SharedCore.Application;

namespace Dravelin.SharedCore.Esx
{
	/// <summary>
	/// This class is used for storing servers to which HyperMigrate will be managing. This
	/// is a singleton class.
	/// </summary>
	public static class ServerStorageManager
	{
		private static ServerStorage serverStorage;

		/// <summary>
		/// Created lazily on first read from Settings\servers.hmb under the local application data
		/// path. Assigning null makes the next read load it again.
		/// </summary>
		public static ServerStorage ServerStorage
		{
			get
			{
				if(serverStorage == null)
				{
                    string file = Path.Combine(InvApplication.LocalApplicationDataPath, "Settings", "servers.hmb");
					// CurrentUser scope means only the same Windows user account can read the
					// stored server list.
					serverStorage = new ServerStorage(file, DataProtectionScope.CurrentUser);
				}

				return serverStorage;
			}
			set
			{
				serverStorage = value;
			}
		}
	}
}

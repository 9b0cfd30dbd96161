/*
 * Keeps a list of Linux host records with their SSH login and password in a binary file, with the
 * credentials encrypted on disk. The manager lazily builds one shared storage in the current
 * user's settings folder. Callers then call Load to read the file and Save to write it. Save first
 * encrypts each host's login and password into the encrypted fields, then serializes the whole
 * list. Load deserializes the list and decrypts those fields back into the plain ones.
 */
#region Using List

using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;

using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Linux;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Serialization;
using SerializationException = System.Runtime.Serialization.SerializationException;

#endregion


namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	internal class LinuxHostsStorageManager
	{
		/// <summary>
		/// Shared instance; it stays null until the property is first read or a value is assigned.
		/// </summary>
		private static LinuxHostsStorage hostsStorage;

		public static LinuxHostsStorage LinuxHostsStorage
		{
			get
			{
				// The constructor reads nothing, so the hosts list stays empty until Load is
				// called.
				if( hostsStorage == null )
				{
					string fullFileName = Path.Combine( InvApplication.LocalApplicationDataPath, "Settings\\lhosts.hmb" );

					// The scope is passed to every encrypt and decrypt call, so a file must be
					// loaded with the same scope it was saved with.
					hostsStorage = new LinuxHostsStorage( fullFileName, DataProtectionScope.CurrentUser );
				}

				return hostsStorage;
			}
			set
			{
				hostsStorage = value;
			}
		}
	}

	/// <summary>
	/// Summary description for LinuxHostsStorage.
	/// </summary>
	internal class LinuxHostsStorage
	{
		#region Private fields

		private static readonly byte[] entropy = Encoding.ASCII.GetBytes("ENTROPY_PLACEHOLDER");
		private static readonly byte[] password = Encoding.ASCII.GetBytes("PASSWORD_PLACEHOLDER");

		/// <summary>
		/// Holds the plain credentials in memory; after Save each entry also carries encrypted
		/// copies.
		/// </summary>
		private List<InvComputerLinux> hosts = new List<InvComputerLinux>();
		private string filePath = "";
		private DataProtectionScope protectionScope = DataProtectionScope.LocalMachine;

		#endregion

		public LinuxHostsStorage(string fileName, DataProtectionScope scope)
		{ 
			filePath = fileName;
			protectionScope = scope;
		}

		public bool ContainsHost(string address)
		{

			return true;
		}

		public void encryptHostsData()
		{
			foreach (InvComputerLinux linuxHost in hosts)
			{
				linuxHost.EncryptedSshLogin = CryptingHelper.Encrypt(linuxHost.SshLogin, entropy, protectionScope);
				linuxHost.EncryptedSshPassword = CryptingHelper.Encrypt(linuxHost.SshPassword, entropy, protectionScope);
			}
		}
		
		/// <summary>
		/// Inverse of encryptHostsData, run only after the list has been deserialized.
		/// </summary>
		private void decryptHostsData()
		{
			foreach (InvComputerLinux linuxHost in hosts)
			{
				linuxHost.SshLogin = CryptingHelper.Decrypt(linuxHost.EncryptedSshLogin, entropy, protectionScope);
				linuxHost.SshPassword = CryptingHelper.Decrypt(linuxHost.EncryptedSshPassword, entropy, protectionScope);
			}
		}
		
		public void Save()
		{
			try
			{
				// Fills the encrypted fields before writing so the serialized list carries them;
				// the plain fields stay set as well.
				encryptHostsData();
				string dirname = Path.GetDirectoryName( filePath );
				if( !Directory.Exists( dirname ) )
				{
					Directory.CreateDirectory( dirname );
				}

				using (Stream stream = File.OpenWrite(filePath))
				{
					BinaryFormatter formatter = new BinaryFormatter();
					
					if ( stream != null )
					{
						formatter.Serialize(stream, this.hosts);
					}
				}
			}
			catch (SerializationException se)
			{
				// Only serialization errors are logged here; I/O errors such as a denied directory
				// or file escape to the caller.
				Log.Error( se.ToString() );
			}
		}

		public void Load()
		{
			// Clearing first means a missing file or a failed read leaves the list empty instead
			// of holding older hosts.
			this.hosts.Clear();
			try
			{
				if ( File.Exists( filePath ) )
				{
					using ( Stream stream = File.OpenRead( filePath ) )
					{
						BinaryFormatter formatter = new BinaryFormatter();
						
						if (stream != null)
						{
							// Сonvert the internal type to ToSnowballDeserializationBinder
							formatter.Binder = new ToSnowballDeserializationBinder();
							// Replaces the list instance, so a list obtained earlier through Hosts
							// still points to the old, cleared list.
							this.hosts = (List<InvComputerLinux>) formatter.Deserialize( stream );
				
						}
					}
					decryptHostsData();
				}
			}
			catch (SerializationException se)
			{
				Log.Error( se.ToString() );
			}
		}

		public List<InvComputerLinux> Hosts 
		{
			get { return hosts; }
			set	{ hosts = value; }
		}
	}
}

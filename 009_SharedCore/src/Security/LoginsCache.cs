/*
 * Keeps one in-memory table of logins keyed by computer name and persists it to an encrypted file
 * under the local application data folder. Callers get the shared instance through Current, then
 * read and write entries through the indexers. Save and Load run only when called. Save serializes
 * the table with BinaryFormatter and encrypts the bytes with a fixed key. Load reverses both steps
 * and replaces the whole table. Failures are logged and rethrown as InvException with a translated
 * message.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Serialization;
using SerializationException = System.Runtime.Serialization.SerializationException;

namespace Dravelin.SharedCore.Security
{
	public sealed class LoginsCache
	{
		/// <summary>
		/// The same bytes are passed to both Encrypt and Decrypt, so changing them makes existing
		/// cache files fail to load.
		/// </summary>
		private static readonly byte[] Entropy = Encoding.ASCII.GetBytes("ENTROPY_PLACEHOLDER");
		private static readonly string SaveFile = Path.Combine(InvApplication.LocalApplicationDataPath, @"Saves\cache.login");
		private static LoginsCache current = null;
		private Hashtable cache;

		private LoginsCache()
		{
			cache = new Hashtable();
		}

		/// <summary>
		/// Creates the single instance on first access and returns it on every later access.
		/// </summary>
		public static LoginsCache Current
		{
			get
			{
				if (current == null)
				{
					current = new LoginsCache();
				}
				return current;
			}
		}

		public Hashtable Cache
		{
			get
			{
				return cache;
			}
		}

		/// <summary>
		/// Keys by computer.Name: a null name reads as no login, while writing with one throws
		/// ComputerResourcesException with ServerUnavailable.
		/// </summary>
		public InvLogin this[InvComputer computer]
		{
			get
			{
				if (computer.Name == null)
					return null;
				String key = computer.Name;
				return (InvLogin)(cache.Contains(key) ? cache[key] : null);
			}
			set
			{
				if (computer.Name == null)
					throw new ComputerResourcesException(ComputerResourcesStatus.ServerUnavailable);
				String key = computer.Name;
				cache[key] = value;
			}
		}

		/// <summary>
		/// Hashtable string keys compare case-sensitively by default, so "PC1" and "pc1" are
		/// separate entries.
		/// </summary>
		public InvLogin this[String computerName]
		{
			get
			{
				if (computerName == null)
					return null;
				return (InvLogin)(cache.Contains(computerName) ? cache[computerName] : null);
			}
			set 
			{
				if (computerName == null)
					throw new ComputerResourcesException(ComputerResourcesStatus.ServerUnavailable);
				cache[computerName] = value;
			}
		}

		public void Save()
		{
			try
			{
				try
				{
					byte[] dataBytes;
					using(MemoryStream stream = new MemoryStream())
					{
						BinaryFormatter formatter = new BinaryFormatter();
						formatter.Serialize(stream, cache);
						// Rewinds to the start so Read copies the whole serialized table.
						stream.Position = 0;
						dataBytes = new byte[stream.Length];
						stream.Read(dataBytes, 0, dataBytes.Length);
					}

					dataBytes = Rijndael.Encrypt(dataBytes, Entropy);

					string path = System.IO.Path.GetDirectoryName(SaveFile);
					if (!Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}

					using(FileStream fileStream = File.Create(SaveFile))
					{
						fileStream.Write(dataBytes, 0, dataBytes.Length);
					}
				}
				catch (SerializationException ex)
				{
					Log.Error("Saving login cache failed.", ex);
					// A table that cannot be serialized also removes any earlier saved file, so a
					// later Load finds nothing and keeps its current table.
					File.Delete(SaveFile);
					throw new InvException(Translator.GetString("ME_LoginSavingFailed"), ex);
				}
			}
			catch (IOException ex)
			{
				// IOException from writing, or from the Delete in the inner handler, lands here
				// and leaves the file as it is.
				Log.Error("Saving login cache failed.", ex);
				throw new InvException(Translator.GetString("ME_LoginSavingFailed"), ex);
			}
		}
		
		public void Load()
		{
			// With no saved file, Load leaves the current table unchanged.
			if (File.Exists(SaveFile))
			{
				try
				{
					try
					{
						byte[] dataBytes;

						using(FileStream fileStream = File.OpenRead(SaveFile))
						{
							dataBytes = new byte[fileStream.Length];
							fileStream.Read(dataBytes, 0, dataBytes.Length);
						}

						dataBytes = Rijndael.Decrypt(dataBytes, Entropy);

						using(MemoryStream stream = new MemoryStream())
						{
							stream.Write(dataBytes, 0, dataBytes.Length);
							stream.Position = 0;

							BinaryFormatter formatter = new BinaryFormatter();
							// The custom binder is assigned before Deserialize so it takes part in
							// resolving the types named in the stream.
							formatter.Binder = new ToSnowballDeserializationBinder(); 
							// Replaces the whole table, dropping any entries set before Load was
							// called.
							cache = (Hashtable)formatter.Deserialize(stream);
						}
					}
					catch (SerializationException ex)
					{
						Log.Error("Loading login cache failed.", ex);
						File.Delete(SaveFile);
						throw new InvException(Translator.GetString("ME_LoginsLoadingFailed"), ex);
					}
				}
				catch (IOException ex)
				{
					Log.Error("Loading login cache failed.", ex);
					throw new InvException(Translator.GetString("ME_LoginsLoadingFailed"), ex);
				}
				catch (Exception ex)
				{
					// Any exception other than IOException also deletes the saved file before
					// being rethrown as InvException.
					Log.Error("Decrypting login cache failed. : " + ex.Message);
					File.Delete(SaveFile);
					throw new InvException(Translator.GetString("ME_LoginsLoadingFailed"), ex);
				}
			}
		}
	}
}

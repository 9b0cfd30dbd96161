// Stands in for MAPI33 (the .NET wrapper of Extended MAPI) and the mail system behind it. The mail system is
// a folder, the outbox, that the setting VALMEZO_MAPI_OUTBOX names (by default <local application data>/MAPI33/Outbox):
// each message sent through a session is written into it as a file (see Helpers/Message.cs).
using System;
using System.IO;

namespace MAPI33
{
	/// <summary>MAPI result codes.</summary>
	public enum Error
	{
		SUCCESS = 0,
		CALL_FAILED = unchecked((int)0x80004005),
		NOT_INITIALIZED = unchecked((int)0x80040605),
		NO_RECIPIENTS = unchecked((int)0x80040607)
	}

	/// <summary>Options of <see cref="MAPI.Initialize"/>.</summary>
	public class MAPIINIT
	{
		[Flags]
		public enum FLAGS { NO_COINIT = 0x8, NT_SERVICE = 0x10000 }

		public enum VERSIONS { DEFAULT = 0 }

		public FLAGS Flag;
		public VERSIONS Version;
	}

	/// <summary>A logged-on MAPI session.</summary>
	public interface IMAPISession : IDisposable
	{
	}

	/// <summary>A failed MAPI call.</summary>
	public class MAPI33Exception : Exception
	{
		internal MAPI33Exception(Error error, string message) : base(message + " (" + error + ")")
		{
		}
	}

	/// <summary>The MAPI subsystem: initialization and logon.</summary>
	public static class MAPI
	{
		[Flags]
		public enum FLAGS { EXTENDED = 0x20, USE_DEFAULT = 0x40, NT_SERVICE = 0x10000 }

		private static readonly object sync = new object();
		private static int initialized;

		/// <summary>The outbox folder of the mail system.</summary>
		internal static string Outbox
		{
			get
			{
				return Environment.GetEnvironmentVariable("VALMEZO_MAPI_OUTBOX") ?? Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MAPI33", "Outbox");
			}
		}

		/// <summary>Initializes the subsystem; fails when the outbox folder cannot be made.</summary>
		public static Error Initialize(MAPIINIT init)
		{
			try
			{
				Directory.CreateDirectory(Outbox);
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
			{
				return Error.CALL_FAILED;
			}
			lock (sync)
				initialized++;
			return Error.SUCCESS;
		}

		/// <summary>Logs on to the default profile: the session sends into the outbox.</summary>
		public static Error LogonEx(IntPtr uiParam, string profileName, string password, FLAGS flags, out IMAPISession session)
		{
			session = null;
			lock (sync)
			{
				if (initialized == 0)
					return Error.NOT_INITIALIZED;
			}
			session = new Session(Outbox);
			return Error.SUCCESS;
		}

		/// <summary>Ends one <see cref="Initialize"/>.</summary>
		public static void Uninitialize()
		{
			lock (sync)
			{
				if (initialized > 0)
					initialized--;
			}
		}
	}

	/// <summary>The session of the stand-in: the outbox it sends into, until it is disposed.</summary>
	internal class Session : IMAPISession
	{
		public string Outbox;

		public Session(string outbox)
		{
			Outbox = outbox;
		}

		public void Dispose()
		{
			Outbox = null;
		}
	}
}

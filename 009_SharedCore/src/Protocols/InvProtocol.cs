/*
 * Declares P/Invoke entry points into the native library named by DllName, plus the log-placement
 * enum its tracer setup takes. InitProtocolClient hands back a session handle through its out
 * parameter; the other session calls take that handle, Bind joins two of them, and ReleaseProtocol
 * takes it as well. The calls return an int status that callers must check themselves; nothing
 * here turns it into an exception.
 */
using System.Runtime.InteropServices;
using System;
using System.Text;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;


namespace Dravelin.SharedCore.Protocols
{
	/// <summary>
	/// Reflects exported protocol interface functions
	/// </summary>
	public class InvProtocol
	{
		private const string DllName = "vUtils.dll";

		public static readonly int SessionIdMaxLength = 64; // keep in sync with native code
		public static readonly int HostNameMaxLength = 64;  // keep in sync with native code


		#region General
		/// <summary>
		/// No CharSet is given, so string arguments in this region use the default ANSI marshaling,
		/// unlike the Unicode log functions below.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int InitProtocolClient(
			InvUtility target,
			string hostAddress,
			string migrationId,
			int protocolOptions,
			out IntPtr sessionHandle);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int Bind(IntPtr sessionSourceHandle, IntPtr sessionTargetHandle);

		/// <summary>
		/// hostName is a caller-allocated byte buffer of bufferLength bytes for the native side to
		/// fill.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int DiscoverUtility(InvUtility target, string key, byte[] hostName, int bufferLength);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int IsServerAvailable(IntPtr sessionHandle);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int SetProtocolOptions(IntPtr sessionHandle, InvProtocolOptions options);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int SendProtocolAsk(IntPtr sessionHandle, int code);

		/// <summary>
		/// protocolData is unmanaged memory the caller allocates and frees; only its pointer and
		/// size cross over.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int SendProtocolAskEx(IntPtr sessionHandle, IntPtr protocolData, int protocolDataSize);

		/// <summary>
		/// The size argument is a pointer, so the caller passes the address of memory the native
		/// side can write into.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int PeekProtocolResponse(IntPtr sessionHandle, IntPtr bufferSize);

		/// <summary>
		/// buffer must point to at least bufferSize bytes owned by the caller.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int GetProtocolResponse(IntPtr sessionHandle, IntPtr buffer, int bufferSize);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetProtocolError(IntPtr sessionHandle, IntPtr windowsErrorCode);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int ReleaseProtocol(IntPtr sessionHandle);
		#endregion

		#region Helper methods
		/// <summary>
		/// serialNumber and buffer are raw byte arrays; buffer receives the result and bufferLength
		/// bounds the write.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int CreateSessionId(byte[] serialNumber, int sessionNumber, byte[] buffer, int bufferLength);

		/// <summary>
		/// The native int result is marshaled straight into the HalType enum.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern HalType GetSystemHalType(byte[] systemFolder);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int GetSystemVersion(byte[] systemFolder, out int osVersion);

		[DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
		public static extern int GetClientLicenseInfo(
			InvUtility target,
			string serialNumber,
			string serviceLocation,
			IntPtr licenseInformation);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int UpdateVistaLoader(string volume,BootOsInfo oldInfo, BootOsInfo newInfo );

        /// <summary>
        /// Unicode marshaling here, so the strings reach native code as UTF-16.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall,CharSet = CharSet.Unicode)]
        public static extern void InitializeLogTracer(InvSharedLogPlacement placementType, string company, string product, string pathToLogFolder);

        /// <summary>
        /// The StringBuilder must already have capacity for sizebuf characters; native code writes
        /// the path into it.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern void GetLogFolderPath(StringBuilder buffer, int sizebuf);
		#endregion

        /// <summary>
        /// Values are explicit and int-sized because they cross into InitializeLogTracer as a
        /// native int.
        /// </summary>
        public enum InvSharedLogPlacement:int
         {
             NearExeModule = 0,
             UserFolderPath = 1,
             UserFilePath = 2,
             SystemPath = 3,
             EvmcStyle = 4
         }
	}
}

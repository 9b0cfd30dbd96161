using System;
using System.Runtime.InteropServices;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Protocols;

namespace Dravelin.SharedCore.Tools
{
	/// <summary>
	/// The base of the product's tools: launches the tool on this computer or on a remote one, talks to its
	/// agent over the product's protocol while it runs, and turns its exit code into an <see cref="InvToolException"/>.
	/// </summary>
	public abstract class InvTool
	{
		#region Fields
		private readonly IToolSettings settings;
		private readonly ProductActivator productActivator;
		private readonly ToolLauncher toolLauncher = new ToolLauncher();
		/// <summary>
		/// Remembers a break requested before the session opened. OpenProtocolSession sends it once
		/// the session exists.
		/// </summary>
		private bool executionBroken;

		/// <summary>
		/// The protocol session with the tool's agent while the tool runs.
		/// </summary>
		protected IntPtr protocolSession = IntPtr.Zero;
		/// <summary>
		/// Guards <see cref="protocolSession"/>.
		/// </summary>
		protected readonly object protocolSessionLock = new object();
		/// <summary>
		/// Guards a break of execution.
		/// </summary>
		protected readonly object breakExecutionLock = new object();
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="InvTool"/> class.
		/// </summary>
		/// <param name="settings">What the tool is and where it runs.</param>
		protected InvTool(IToolSettings settings) : this(settings, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvTool"/> class.
		/// </summary>
		/// <param name="settings">What the tool is and where it runs.</param>
		/// <param name="productActivator">The product's activator.</param>
		protected InvTool(IToolSettings settings, ProductActivator productActivator)
		{
			this.settings = settings;
			this.productActivator = productActivator;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the launcher of the tool's process.
		/// </summary>
		public ToolLauncher ToolLauncher
		{
			get { return toolLauncher; }
		}

		/// <summary>
		/// Gets the settings of the tool.
		/// </summary>
		protected IToolSettings Settings
		{
			get { return settings; }
		}

		/// <summary>
		/// Gets the product's activator.
		/// </summary>
		protected ProductActivator ProductActivator
		{
			get { return productActivator; }
		}

		/// <summary>
		/// Gets the files copied with the tool to a remote computer.
		/// </summary>
		protected virtual string[] ToolAdditionalFiles
		{
			get { return settings.AdditionalFiles; }
		}
		#endregion

		#region Status
		/// <summary>
		/// Gets the enum of the tool's states, in the order the agent reports them.
		/// </summary>
		public virtual Type GetToolStatesType()
		{
			return null;
		}

		/// <summary>
		/// Asks the tool's agent how far it has got.
		/// </summary>
		/// <returns>The agent's answer, or null when the tool does not run.</returns>
		public virtual InvToolContainers.ResponseToolStatus GetToolStatus()
		{
			// Holding the lock keeps CloseProtocolSession from releasing the session in the middle
			// of the exchange.
			lock (protocolSessionLock)
			{
				if (protocolSession == IntPtr.Zero)
					return null;

				if (InvProtocol.SendProtocolAsk(protocolSession, (int)InvToolAskCode.GetStatus) == 0)
					throw new InvProtocolException(GetProtocolErrorMessage("Send get status failed"));

				IntPtr size = Marshal.AllocHGlobal(sizeof(int));
				try
				{
					if (InvProtocol.PeekProtocolResponse(protocolSession, size) == 0)
						throw new InvProtocolException(GetProtocolErrorMessage("Peek tool status failed"));
					// The buffer is at least the size of the structure, so PtrToStructure never
					// reads past it, even when the agent reports a smaller response.
					int bufferSize = Math.Max(Marshal.ReadInt32(size), Marshal.SizeOf(typeof(InvToolContainers.ResponseToolStatus)));
					IntPtr buffer = Marshal.AllocHGlobal(bufferSize);
					try
					{
						if (InvProtocol.GetProtocolResponse(protocolSession, buffer, bufferSize) == 0)
							throw new InvProtocolException(GetProtocolErrorMessage("Get tool status failed"));
						return (InvToolContainers.ResponseToolStatus)Marshal.PtrToStructure(buffer, typeof(InvToolContainers.ResponseToolStatus));
					}
					finally
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
				finally
				{
					Marshal.FreeHGlobal(size);
				}
			}
		}

		/// <summary>
		/// Stops the tool where it is: its agent ends and the tool exits as cancelled by the user.
		/// </summary>
		public virtual void BreakExecution()
		{
			// Takes breakExecutionLock before protocolSessionLock, the same order as
			// OpenProtocolSession. Keep this order to avoid a deadlock.
			lock (breakExecutionLock)
			{
				executionBroken = true;
				lock (protocolSessionLock)
				{
					if (protocolSession != IntPtr.Zero &&
						InvProtocol.SendProtocolAsk(protocolSession, (int)InvToolAskCode.BreakExecution) == 0)
						throw new InvProtocolException(GetProtocolErrorMessage("Send break execution failed"));
				}
			}
		}
		#endregion

		#region Launching
		/// <summary>
		/// Runs the tool on this computer and waits for it to end.
		/// </summary>
		/// <param name="commandLine">The tool's command line.</param>
		protected void LaunchLocalTool(string commandLine)
		{
			string toolFile = settings.ExecutableFile;
			if (settings.LocalExecutableFolder != null)
				toolFile = System.IO.Path.Combine(settings.LocalExecutableFolder, toolFile.Substring(toolFile.LastIndexOfAny(new char[] { '\\', '/' }) + 1));

			toolLauncher.LaunchLocalTool(toolFile, commandLine, false);
			// "." names this computer as the agent's host.
			EndRun(".");
		}

		/// <summary>
		/// Runs the tool on the computer, through the remote launch tool (which copies it there with its additional
		/// files), and waits for it to end. On this computer the tool runs from the program folder, where its files
		/// are (so the capture tool names its configuration file by its full path for a local source).
		/// </summary>
		/// <param name="computer">The computer.</param>
		/// <param name="commandLine">The tool's command line.</param>
		protected void LaunchRemoteTool(InvComputer computer, string commandLine)
		{
			// A local computer skips the remote launch tool and runs the tool directly.
			if (computer.Local)
			{
				LaunchLocalTool(commandLine);
				return;
			}

			toolLauncher.LaunchRemoteTool(computer, computer.CachedLogin, settings.ExecutableFile, ToolAdditionalFiles, commandLine, false);
			EndRun(computer.IpAddress.ToString());
		}

		/// <summary>
		/// Opens the session with the tool's agent on the host, waits for the tool to exit and closes the session.
		/// </summary>
		private void EndRun(string host)
		{
			// The session is closed even when opening it or waiting throws. The exit code is
			// checked only after the session is closed.
			int exitCode;
			try
			{
				if (settings.SupportsProtocol)
					OpenProtocolSession(host);
				exitCode = toolLauncher.WaitForExitTool();
			}
			finally
			{
				CloseProtocolSession();
			}

			if (exitCode != (int)InvToolExitCode.Success)
				throw new InvToolException(exitCode);
		}

		private void OpenProtocolSession(string host)
		{
			lock (breakExecutionLock)
			{
				lock (protocolSessionLock)
				{
					IntPtr session;
					if (InvProtocol.InitProtocolClient((InvUtility)settings.ToolId, host, settings.SessionId,
						(int)InvProtocolOptions.DefaultProtocolOptions, out session) == 0)
						throw new InvProtocolException(string.Format("Connecting to the agent of {0} on {1} failed.", (InvUtility)settings.ToolId, host));
					protocolSession = session;

					// A break requested before the session existed is sent as soon as the session
					// opens.
					if (executionBroken && InvProtocol.SendProtocolAsk(protocolSession, (int)InvToolAskCode.BreakExecution) == 0)
						throw new InvProtocolException(GetProtocolErrorMessage("Send break execution failed"));
				}
			}
		}

		private void CloseProtocolSession()
		{
			lock (protocolSessionLock)
			{
				if (protocolSession != IntPtr.Zero)
				{
					InvProtocol.ReleaseProtocol(protocolSession);
					protocolSession = IntPtr.Zero;
				}
			}
		}

		/// <summary>
		/// Reads the error of the current session, so call it while that session is still held.
		/// </summary>
		private string GetProtocolErrorMessage(string message)
		{
			IntPtr windowsError = Marshal.AllocHGlobal(sizeof(int));
			try
			{
				InvProtocolError error = (InvProtocolError)InvProtocol.GetProtocolError(protocolSession, windowsError);
				return string.Format("{0}: {1} (Windows error {2}).", message, error, Marshal.ReadInt32(windowsError));
			}
			finally
			{
				Marshal.FreeHGlobal(windowsError);
			}
		}
		#endregion
	}
}

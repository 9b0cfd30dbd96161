using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Protocols;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Application;

namespace Dravelin.SharedCore.Tools
{
	/// <summary>
	/// The tool launcher
	/// </summary>
	public class ToolLauncher
	{
		/// <summary>
		/// Helper run for every remote launch. LaunchRemoteToolEx passes it the target, the extra
		/// files and the tool as arguments.
		/// </summary>
		private static readonly string RemoteLaunchToolFileName = "invsrl.exe";

		/// <summary>
		/// Serializes ReadLine and ReadBytes so that reads from the one output stream never
		/// interleave.
		/// </summary>
		private readonly object readLock = new object();
		/// <summary>
		/// Impersonate user during applying changes
		/// </summary>
		private bool impersonateUser = true;
		/// <summary>
		/// Gets or sets the impersonate user.
		/// </summary>
		/// <value>The impersonate user.</value>
		public bool ImpersonateUser
		{
			get { return impersonateUser; }
			set { impersonateUser = value; }
		}

		private string toolFileName;
		/// <summary>
		/// Only the last launched process is kept. A new launch replaces it, and WaitForExitTool
		/// clears it.
		/// </summary>
		private Process process;

		private void LogToolStart(string message, string commandLine)
		{
			// Removes a " /u ... /p ..." span from the logged command line, so a user name and
			// password passed there are not written to the log.
			Log.InfoFormat("{0}. Command line: {1}", message, 
				commandLine != null ? Regex.Replace(commandLine, " ?/u .+ /p [^ ]+","").Trim() : commandLine);
		}

		/// <summary>
		/// Launches the local tool.
		/// </summary>
		/// <param name="toolFile">Tool file path.</param>
		/// <returns></returns>
		public int LaunchLocalTool(string toolFile, string commandLine, bool redirectOutput)
		{
			process = new Process();
			// A rooted toolFile is used as it is; a relative one is taken from the executable's
			// directory.
			toolFileName = Path.Combine(InvApplication.ExecutableDirectory, toolFile);
			process.StartInfo.FileName = toolFileName;
			process.StartInfo.Arguments = commandLine;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardOutput = redirectOutput;
			if (redirectOutput)
			{
				process.StartInfo.StandardOutputEncoding = Encoding.UTF8;
			}
			// Start throws if the file cannot be run, so nothing is logged then. A started tool
			// always returns 0.
			process.Start();
			LogToolStart(string.Format("Tool '{0}' started", toolFileName), commandLine);
			return 0;
		}

		/// <summary>
		/// Launches the remote tool.
		/// </summary>
		/// <param name="computer">The computer.</param>
		/// <param name="login">The login.</param>
		/// <param name="toolFile">The tool file.</param>
		/// <param name="commandLine">The command line.</param>
		/// <param name="redirectOutput">if set to <c>true</c> redirect output of the tool.</param>
		public void LaunchRemoteTool(InvComputer computer, InvLogin login,
			string toolFile, string[] toolAdditionalFiles, string commandLine, bool redirectOutput)
		{
			LaunchRemoteToolEx(computer, login, toolFile, toolAdditionalFiles, commandLine, redirectOutput, true);
		}

		/// <summary>
		/// Launches the remote tool with deleteFiles support.
		/// </summary>
		/// <param name="computer">The computer.</param>
		/// <param name="login">The login.</param>
		/// <param name="toolFile">The tool file.</param>
		/// <param name="commandLine">The command line.</param>
		/// <param name="redirectOutput">if set to <c>true</c> redirect output of the tool.</param>
		public void LaunchRemoteToolEx(InvComputer computer, InvLogin login,
		    string toolFile, string[] toolAdditionalFiles, string commandLine, bool redirectOutput, bool deleteFiles)
		{
			CommandLineBuilder builder = new CommandLineBuilder();
			toolFileName= toolFile;

			if(login != null)
			{
                // A name without a domain part is qualified by the target computer: "admin" on PC1
                // becomes "PC1\admin".
                string userName = login.Username.IndexOf('\\') != -1 ? login.Username :
			        string.Format(@"{0}\{1}", computer.Name, login.Username);
                builder.AppendParam("u", userName);
				builder.AppendParam("p", login.Password);
				// The "s" key is added at most once: here for a login with impersonation, or below
				// for redirected output without a login.
				if(impersonateUser)
					builder.AppendParamKey("s");
			}

			StringBuilder path = new StringBuilder(260);
			// The buffer's capacity, 260, is passed as the most characters the path may take.
			InvProtocol.GetLogFolderPath(path, path.Capacity);
			builder.AppendParam("l", path.ToString());
			
			// Positional values follow in a fixed order: the target as \\address, then the
			// additional files, then the tool.
			builder.AppendParamValue(@"\\" + computer.IpAddress.ToString());
			// Append additional files such as dll.
			if(toolAdditionalFiles != null)
				foreach (string add in toolAdditionalFiles)
				{
                    builder.AppendParamValue(add);
				}

			builder.AppendParamValue(toolFileName);

			if(!string.IsNullOrEmpty(commandLine))
				builder.AppendParam("m", commandLine);
            
			if(redirectOutput)
			{
				if (login == null)
					builder.AppendParamKey("s");
				builder.AppendParamKey("output");
			}
			
			if (!deleteFiles)
				builder.AppendParamKey("nodel");

			process = new Process();
			process.StartInfo.FileName = RemoteLaunchToolFileName;
			process.StartInfo.Arguments = builder.ToString();
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardOutput = redirectOutput;
			if (redirectOutput)
			{
				process.StartInfo.StandardOutputEncoding = Encoding.UTF8;
			}
			// Unlike the local launch, this logs before Start, so a start that throws still leaves
			// a log entry.
			LogToolStart(string.Format("Tool '{0}' started remotely on {1}", toolFileName, computer.RemoteName), commandLine);
			process.Start();
		}

		/// <summary>
		/// Read process standard output.
		/// </summary>
		/// <returns></returns>
		public string ReadStandardOutput()
		{
			if(process != null && process.StartInfo.RedirectStandardOutput)
				return process.StandardOutput.ReadToEnd();
			return null;
		}

		/// <summary>
		/// Reads a line from the remote process standard output stream.
		/// </summary>
		/// <returns>Line</returns>
		public string ReadLine()
		{
			if (process == null)
				throw new InvalidOperationException(string.Format("Tool '{0}' hasn't been launched.", toolFileName));
			
			string line;
			lock(readLock)
			{
				line = process.StandardOutput.ReadLine();
				Log.InfoFormat("Tool output: '{0}'", line);
				return line;
			}
		}

		/// <summary>
		/// Reads a bytes form the remote process standart output stream.
		/// </summary>
		/// <param name="buffer">The buffer to read and save data.</param>
		/// <returns>Count of read bytes</returns>
		public int ReadBytes(byte[] buffer)
		{
			if (process == null)
				throw new InvalidOperationException(string.Format("Tool '{0}' hasn't been launched.", toolFileName));
			
			lock(readLock)
			{
				// Each output byte arrives as two characters, high nibble first, each as an offset
				// from 'A': "BP" gives (1 << 4) + 15 = 31. Reading twice the buffer's length caps
				// the decoded bytes at buffer.Length.
				byte[] pipeBuffer = new byte[buffer.Length * 2];
				int read = process.StandardOutput.BaseStream.Read(pipeBuffer, 0, pipeBuffer.Length);
				// An odd count would split a pair, so one more character is read at a time. At end
				// of stream the lone character is dropped.
				while (read % 2 != 0)
				{
					int more = process.StandardOutput.BaseStream.Read(pipeBuffer, read, 1);
					if (more == 0)
						break;
					read += more;
				}
				// 0 once the stream has ended.
				int count = read / 2;
				for (int i = 0; i < count; i++)
				{
					buffer[i] = (byte)((pipeBuffer[i * 2] - Convert.ToByte('A')) << 4);
					buffer[i] += (byte)(pipeBuffer[i * 2 + 1] - Convert.ToByte('A'));
				}

				Log.InfoFormat("Tool output: '{0}'", BitConverter.ToString(buffer, 0, count));
				return count;
			}
		}

		/// <summary>
		/// Determines whether the tool is exited.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the tool is exited; otherwise, <c>false</c>.
		/// </returns>
		public bool IsToolExited()
		{
			if(process == null)
				return true;
			return process.HasExited;
		}

		/// <summary>
		/// Blocks the current thread until the tool exits.
		/// </summary>
		public int WaitForExitTool()
		{
			// -1 only when no process was launched.
			int exitCode = -1;
			if (process != null)
			{
				process.WaitForExit();
				Log.InfoFormat("Tool '{0}' finished. Exit code: {1}", process.StartInfo.FileName, process.ExitCode);
				// Clearing the sign bit keeps a tool's code from matching the -1 above: -1 from
				// the tool gives 2147483647.
				exitCode = process.ExitCode & Int32.MaxValue;
				// From here on, IsToolExited returns true and the read methods throw until another
				// launch.
				process = null;
			}
			return exitCode;
		}
	}
}

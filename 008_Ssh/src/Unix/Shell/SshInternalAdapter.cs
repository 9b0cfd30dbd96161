/*
 * Wraps an SSH login as a command runner: each call opens the session if needed, turns a
 * ShellCommand into shell text, sends it, keeps answering interactive prompts while Respond
 * returns text, and hands the final output to Parse. The nested Shell opens the connection, starts
 * a plain bash, optionally switches to root with su, and sets a fixed marker prompt that every
 * read waits for. Each Shell owns a DependencyRepository that uploads embedded helper files into a
 * per-session remote directory. Commands whose context is not local run on extra Shells cached per
 * context, and all of them are closed when the adapter is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Routrek.SSHC;
using Zalvitec.Ssh;
using Zalvitec.Unix.FileSystem;

namespace Zalvitec.Unix.Shell {
	[Serializable]
	public class SshInternalAdapter : IDisposable, ISerializable, ICloneable {
		readonly Shell shell;
		/// <summary>
		/// Extra sessions keyed by command context, filled lazily by GetShell and disposed with the
		/// adapter.
		/// </summary>
		readonly Dictionary<ShellCommandContext, Shell> shells;
		bool isDisposed;

		/// <summary>
		/// Rebuilds the adapter from the five values written by GetObjectData, using the same keys.
		/// </summary>
		protected SshInternalAdapter(SerializationInfo info, StreamingContext context) :
			this(info.GetString("Host"), info.GetString("User"), info.GetString("Password"), info.GetString("RootPassword"), info.GetInt32("Port")) { }

		public SshInternalAdapter(string host, string user, string password, string rootPassword, int port) {
			EnsureArgumentNotNullOrEmpty(host, "host");
			EnsureArgumentNotNullOrEmpty(user, "user");
			EnsureArgumentNotNull(password, "password");

			// When logging in as root, a given root password must equal the login password, since
			// no su step follows for root.
			if ((user == "root") && (rootPassword != null) && (password != rootPassword)) {
				throw new ArgumentException("The 'password' and 'rootPassword' arguments do not match for the specified user 'root'");
			}

			// A port of zero or less falls back to 22; the command timeout starts at 10000 ms.
			shell = new Shell(host, user, password, rootPassword, port <= 0 ? 22 : port);
			shell.TimeoutInMilliseconds = 10000;
			shells = new Dictionary<ShellCommandContext, Shell>();
		}

		~SshInternalAdapter() {
			Dispose(false);
		}

		public void Connect() {
			ComplainIfDisposed();
			shell.Open();
		}

		public void Disconnect() {
			ComplainIfDisposed();
			shell.Close();
		}

		public void Reset() {
			ComplainIfDisposed();
			Disconnect();
			Connect();
		}

		public object Execute(ShellCommand command) {
			return Execute(command, -1);
		}

		public object Execute(ShellCommand command, ref string output) {
			return Execute(command, -1, ref output);
		}

		/// <summary>
		/// Connect is called on every run; Shell.Open returns at once when the session is already
		/// up, so repeated calls are cheap.
		/// </summary>
		public object Execute(ShellCommand command, int millisecondsTimeout) {
			Connect();

			using (Tracer tracer = new Tracer()) {
				tracer.WriteLine("typeof(command): [{0}]", command.GetType());
				tracer.WriteLine("user = [{0}]", shell.EffectiveUser);
				tracer.WriteLine("host = [{0}]", shell.Host);

				// Custom dependencies are uploaded to the target host as ProcessDependencies is
				// enumerated, so their remote paths exist before Build puts them into the command
				// text.
				DependencyMappings dependencies = new DependencyMappings(ProcessDependencies(command));

				StringBuilder builder = new StringBuilder();
				builder.Append(command.Build(dependencies));
				string expectPattern = command.ExpectPattern();

				string commandText = builder.ToString();
				tracer.WriteLine("commandText = [{0}]", commandText);

				// Output is taken once the marker prompt or the command's own expect pattern
				// appears, with echo and prompt removed.
				string output = shell.RunCommand(commandText, expectPattern, millisecondsTimeout);

				string response = command.Respond(output);
				// A non-null Respond result is sent as the next input, for example a password for
				// a prompt; the loop ends when Respond returns null, and only the last output is
				// parsed.
				while (response != null) {
					output = shell.RunCommand(response, expectPattern, millisecondsTimeout);
					response = command.Respond(output);
				}

				return command.Parse(output);
			}
		}

		/// <summary>
		/// Same flow as the other overload, but the caller's output string is passed by reference
		/// to every run, including each reply.
		/// </summary>
		public object Execute(ShellCommand command, int millisecondsTimeout, ref string output) {
			Connect();

			using (Tracer tracer = new Tracer()) {
				tracer.WriteLine("typeof(command): [{0}]", command.GetType());
				tracer.WriteLine("user = [{0}]", shell.EffectiveUser);
				tracer.WriteLine("host = [{0}]", shell.Host);

				DependencyMappings dependencies = new DependencyMappings(ProcessDependencies(command));

				StringBuilder builder = new StringBuilder();
				builder.Append(command.Build(dependencies));
				string expectPattern = command.ExpectPattern();

				string commandText = builder.ToString();
				tracer.WriteLine("commandText = [{0}]", commandText);

				string result = shell.RunCommand(commandText, expectPattern, millisecondsTimeout, ref output);

				string response = command.Respond(result);
				while (response != null) {
					result = shell.RunCommand(response, expectPattern, millisecondsTimeout, ref output);
					response = command.Respond(result);
				}

				return command.Parse(result);
			}
		}

		public void Upload(Stream source, string remotePath) {
			Upload(source, remotePath, false);
		}

		public void Upload(Stream source, string remotePath, bool append) {
			Connect();
			shell.Upload(source, remotePath, append);
		}

		public void Download(string remotePath, Stream target) {
			Connect();
			shell.Download(remotePath, target);
		}

		public string Host {
			get {
				ComplainIfDisposed();
				return shell.Host;
			}
		}

		public string User {
			get {
				ComplainIfDisposed();
				return shell.User;
			}
		}

		public string Password {
			get {
				ComplainIfDisposed();
				return shell.Password;
			}
		}

		public string RootPassword {
			get {
				ComplainIfDisposed();
				return shell.RootPassword;
			}
		}

		public int Port {
			get {
				ComplainIfDisposed();
				return shell.Port;
			}
		}

		public EndPoint LocalEndPoint {
			get {
				ComplainIfDisposed();
				return shell.LocalEndPoint;
			}
		}

		public bool Connected {
			get {
				ComplainIfDisposed();
				return shell.Connected;
			}
		}

		/// <summary>
		/// Unlike the other properties, this does not check for disposal; the value is also copied
		/// into each remote shell when GetShell creates it.
		/// </summary>
		public int ConnectionTimeout {
			get {
				return shell.TimeoutInMilliseconds;
			}
			set {
				shell.TimeoutInMilliseconds = value;
			}
		}

		/// <summary>
		/// Iterator: yields system dependencies with their fixed paths, then custom ones, for each
		/// component command, uploading each custom one only when the caller reaches it.
		/// </summary>
		IEnumerable<DependencyMapping> ProcessDependencies(ShellCommand command) {
			using (Tracer tracer = new Tracer()) {
				foreach (ShellCommand singleCommand in command.Components) {
					tracer.WriteLine("processing {0}", singleCommand.GetType());

					foreach (EsxHostDependencyAttribute script in singleCommand.GetSystemDependencies()) {
						DependencyMapping mapping = new DependencyMapping(singleCommand, script.Alias);
						mapping.Path = script.Path;
						yield return mapping;
					}

					if (singleCommand.HasCustomDependencies) {
						foreach (CustomEmbeddedDependencyAttribute script in singleCommand.GetCustomDependencies()) {
							tracer.WriteLine("analyzing {0}", script);

							DependencyMapping mapping = new DependencyMapping(singleCommand, script.Alias);
							// The upload goes to the shell of that component's own context, and
							// the repository returns the cached path when this digest was already
							// sent to it.
							mapping.Path = GetShell(singleCommand.Context).Dependencies.Upload(script.Sha1Sum, script.Path);
							yield return mapping;
						}
					}
				}
			}
		}

		/// <summary>
		/// Local contexts reuse the main shell; any other context gets one opened shell, created on
		/// first use from the first address of its host and reused afterwards.
		/// </summary>
		Shell GetShell(ShellCommandContext context) {
			if (context.IsLocal) {
				return shell;
			}

			Shell sshShell;

			if (!shells.TryGetValue(context, out sshShell)) {
				sshShell = new Shell(context.Host.AddressList[0].ToString(), context.User, context.Password, context.RootPassword, context.Port);
				sshShell.TimeoutInMilliseconds = shell.TimeoutInMilliseconds;
				sshShell.Open();
				shells[context] = sshShell;
			}

			return sshShell;
		}

		static void EnsureArgumentNotNull(string value, string name) {
			if (value == null) {
				throw new ArgumentNullException(name);
			}
		}

		/// <summary>
		/// Throws ArgumentNullException for null and ArgumentException for an empty string;
		/// whitespace passes.
		/// </summary>
		static void EnsureArgumentNotNullOrEmpty(string value, string name) {
			EnsureArgumentNotNull(value, name);

			if (value == string.Empty) {
				throw new ArgumentException(string.Format("{0} argument's value is an empty string", typeof(string)), name);
			}
		}

		/// <summary>
		/// Calling this after disposal throws through ComplainIfDisposed. Only the disposing path
		/// closes the main session and the cached remote shells; the finalizer path just marks the
		/// object disposed.
		/// </summary>
		protected void Dispose(bool disposing) {
			using (Tracer tracer = new Tracer()) {
				ComplainIfDisposed();

				if (disposing) {
					Disconnect();

					foreach (Shell remoteShell in shells.Values) {
						remoteShell.Dispose();
					}

					shells.Clear();
				}

				isDisposed = true;
			}
		}

		protected void ComplainIfDisposed() {
			if (isDisposed) {
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		public void Dispose() {
			// Finalization is suppressed first, so the finalizer will not run Dispose(false)
			// afterwards.
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		/// <summary>
		/// The property getters throw ObjectDisposedException, so a disposed adapter cannot be
		/// serialized.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("Host", Host);
			info.AddValue("User", User);
			info.AddValue("Password", Password);
			info.AddValue("RootPassword", RootPassword);
			info.AddValue("Port", Port);
		}

		public object Clone() {
			return new SshAdapter(Host, User, Password, RootPassword, Port);
		}

		/// <summary>
		/// Holds uploaded helper files in a remote directory named with a new GUID under
		/// RepositoryRoot, one directory per Shell, and maps each content digest to the remote path
		/// it was written to.
		/// </summary>
		class DependencyRepository : IDisposable {
			public static readonly string RepositoryRoot = "/tmp/.vzbin";

			Dictionary<string, string> locationMap;
			Shell shell;
			readonly string repositoryPath;
			bool isInitialized;

			public DependencyRepository(Shell shell) {
				if (shell == null) {
					throw new ArgumentNullException("shell");
				}

				this.shell = shell;
				repositoryPath = UnixPath.Combine(RepositoryRoot, Guid.NewGuid().ToString());
				locationMap = new Dictionary<string, string>();
			}

			~DependencyRepository() {
				Dispose(false);
			}

			/// <summary>
			/// The directory is created on first upload only; any non-blank output from mkdir is
			/// treated as an error.
			/// </summary>
			void Initialize() {
				if (!isInitialized) {
					using (Tracer tracer = new Tracer()) {
						string output = string.Empty;
						string feedback = HandleErrors(shell.RunCommand(string.Format("'mkdir' -p {0}", UnixPath.Prepare(repositoryPath)), null, 5000, ref output), true);
						tracer.WriteLine("feedback: {0}", feedback);
						isInitialized = true;
					}
				}
			}

			/// <summary>
			/// The three known messages are checked in order and each maps to its own exception;
			/// with raiseErrorIfNotEmpty set, any other output that is not blank also throws, and
			/// otherwise the text is returned unchanged.
			/// </summary>
			static string HandleErrors(string feedback, bool raiseErrorIfNotEmpty) {
				if (feedback.IndexOf("No such file or directory") > -1) {
					throw new NoSuchFileOrDirectoryException();
				}

				if (feedback.IndexOf("No space left on device") > -1) {
					throw new NoSpaceLeftOnDeviceException();
				}

				if (feedback.IndexOf("Permission denied") > -1) {
					throw new SecurityException();
				}

				if (raiseErrorIfNotEmpty && feedback.TrimStart().Length > 0) {
					throw new ShellCommandException(feedback);
				}

				return feedback;
			}

			public void Dispose() {
				GC.SuppressFinalize(this);
				Dispose(true);
			}

			/// <summary>
			/// The remote directory is removed only if Initialize ran, and this must happen while
			/// the owning shell is still open.
			/// </summary>
			protected virtual void Dispose(bool disposing) {
				if (disposing) {
					if (isInitialized) {
						string output = string.Empty;
						HandleErrors(shell.RunCommand(string.Format("'rm' -fr {0}", repositoryPath), null, 10000, ref output), true);
					}
				}

				shell = null;
				locationMap = null;
			}

			/// <summary>
			/// A digest already in the map returns its first path and ignores the path argument. An
			/// empty path gets a new GUID.bin name inside the repository; a given path has its
			/// parent directory created first.
			/// </summary>
			public string Upload(string digest, string path) {
				using (Tracer tracer = new Tracer()) {
					Initialize();

					if (!locationMap.ContainsKey(digest)) {
						if (string.IsNullOrEmpty(path)) {
							path = UnixPath.Combine(repositoryPath, string.Format("{0}.bin", Guid.NewGuid()));
						} else {
							string output = string.Empty;
							HandleErrors(shell.RunCommand(string.Format("'mkdir' -p {0}", UnixPath.Prepare(UnixPath.GetDirectoryName(path))), null, 5000, ref output), true);
						}

						shell.Upload(SafeEmbeddedResourceLoader.Load(digest), path, false);

						string temp = string.Empty;
						// chmod output is not raised as an error unless it holds one of the three
						// known messages.
						HandleErrors(shell.RunCommand(string.Format("'chmod' a+x {0}", UnixPath.Prepare(path)), null, 5000, ref temp), false);
						locationMap[digest] = path;
						tracer.WriteLine("uploaded {0} to {1}:{2}", digest, shell.Host, path);
						return path;
					}

					return locationMap[digest];
				}
			}
		}

		/// <summary>
		/// One SSH session driven through a shell whose prompt is set to the Prompt marker, so the
		/// end of each command's output can be found by matching that marker.
		/// </summary>
		class Shell : GranadosSshConnection {
			public static readonly string Prompt = "__ZALVITECPROMPT__#";

			readonly string rootPassword;
			/// <summary>
			/// Shared by all instances and moved with Interlocked in AcquirePort.
			/// </summary>
			static int downloadPort = 65400;
			string effectiveUser;
			bool connected;
			int timeoutInMilliseconds;
			readonly DependencyRepository dependencies;

			public Shell(string host, string user, string password, string rootPassword, int port)
				: base(host, user, password, port) {
				this.rootPassword = rootPassword;
				timeoutInMilliseconds = 10000;
				effectiveUser = string.Empty;
				dependencies = new DependencyRepository(this);
			}

			public string EffectiveUser {
				get {
					return effectiveUser;
				}
			}

			/// <summary>
			/// Both the local flag, set only after the whole login sequence succeeds, and the
			/// underlying connection must be up.
			/// </summary>
			public override bool Connected {
				get {
					return connected && base.Connected;
				}
			}

			public int TimeoutInMilliseconds {
				get {
					return timeoutInMilliseconds;
				}

				set {
					timeoutInMilliseconds = value;
				}
			}

			public string RootPassword {
				get {
					return rootPassword;
				}
			}

			public DependencyRepository Dependencies {
				get {
					return dependencies;
				}
			}

			/// <summary>
			/// Up to four attempts are made: retries starts at 3, is checked after a failure and
			/// then decremented, so the fourth failure rethrows. Authentication failures, socket
			/// errors and denied shell access close the session and rethrow without retrying.
			/// </summary>
			public override void Open() {
				using (Tracer tracer = new Tracer()) {
					if (!Connected) {
						int retries = 3;

						while (true) {
							effectiveUser = User;

							try {
								base.Open();
								// The prompt is set again after the bash and su steps, because
								// each of them starts a new shell with its own prompt.
								SetPrompt(timeoutInMilliseconds);
								CreateLightShell(timeoutInMilliseconds);

								if (!string.IsNullOrEmpty(RootPassword) && (User != "root")) {
									try {
										// A timeout while waiting during su is reported as missing
										// shell access for the login user.
										Su(timeoutInMilliseconds);
									} catch (TimeoutException exception) {
										throw new NoShellAccessException(User, exception);
									}
								}

								SetPrompt(timeoutInMilliseconds);
								connected = true;
								return;
							} catch (SSHException exception) {
								tracer.Write(exception);
								Close();

								if (exception.Message == "User authentication failed.") {
									throw new UserSshAuthenticationException(EffectiveUser, exception);
								}

								if (retries == 0) {
									tracer.WriteLine("Exceeded maximum number of retries");
									throw;
								}
							} catch (SocketException exception) {
								tracer.Write(exception);
								Close();
								throw;
							} catch (NoShellAccessException exception) {
								tracer.Write(exception);
								Close();
								throw;
							} catch (UserSshAuthenticationException exception) {
								tracer.Write(exception);
								Close();
								throw;
							} catch (Exception exception) {
								// Thread aborts are rethrown here before any retry is tried.
								ThreadAbortHelper.ThrowIfThreadAbortException(exception);
								tracer.Write(exception);
								Close();

								if (retries == 0) {
									tracer.WriteLine("Exceeded maximum number of retries");
									throw;
								}
							}

							retries--;
						}
					}
				}
			}

			/// <summary>
			/// Clears the state when either flag is set, so a half-open session from a failed Open
			/// is also closed.
			/// </summary>
			public override void Close() {
				if (connected || base.Connected) {
					base.Close();
					connected = false;
					effectiveUser = string.Empty;
				}
			}

			public void Reset() {
				Close();
				Open();
			}

			/// <summary>
			/// Gives ports 65401 to 65500 in turn: reaching 65500 resets the counter to 65400, so
			/// the next call gets 65401.
			/// </summary>
			static int AcquirePort() {
				int port = Interlocked.Increment(ref downloadPort);

				if (port == 65500) {
					Interlocked.Exchange(ref downloadPort, 65400);
				}

				return port;
			}

			/// <summary>
			/// After the file data is received, output is read in 5000 ms steps until the marker
			/// prompt shows up in the text collected so far.
			/// </summary>
			public void Download(string remotePath, Stream target) {
				using (Tracer tracer = new Tracer()) {
					tracer.WriteLine("remotePath = {0}", remotePath);

					int port = AcquirePort();
					StringBuilder builder = new StringBuilder(ReceiveStream(remotePath, port, target));
					Regex prompt = new Regex(GetPromptPattern(), RegexOptions.Compiled);
					Regex expectAny = new Regex(".");

					while (!prompt.IsMatch(builder.ToString())) {
						builder.Append(Read(expectAny, 5000));
					}
				}
			}

			/// <summary>
			/// Sends the whole stream again until the written count reported before the prompt
			/// equals source.Length; a timeout resets the session and the loop tries again with the
			/// count at 0.
			/// </summary>
			public void Upload(Stream source, string remotePath, bool append) {
				using (Tracer tracer = new Tracer()) {
					tracer.WriteLine("remotePath = {0}", remotePath);

					long bytesWritten;
					Regex countExtractor = new Regex(@"received\(\d+\), written\((?<written>\d+)\)", RegexOptions.Compiled);
					Regex prompt = new Regex(GetPromptPattern(), RegexOptions.Compiled);

					do {
						bytesWritten = 0;
						SendStreamToPort(source, StartFileCapture(remotePath, append));

						try {
							string readout = Read(prompt, 10000);
							Match match = countExtractor.Match(readout);

							if (match.Success) {
								bytesWritten = long.Parse(match.Groups["written"].Value);
							}
						} catch (TimeoutException) {
							Reset();
						}
					} while (bytesWritten != source.Length);
				}
			}

			/// <summary>
			/// The expect pattern stops on the marker prompt or the caller's pattern; the echoed
			/// command and the prompt are then trimmed from the result.
			/// </summary>
			public string RunCommand(string command, string waitForResponse, int millisecondsTimeout) {
				Regex expect = new Regex(BuildEndOfOutputPattern(waitForResponse), RegexOptions.Compiled);
				string output = Execute(command, expect, millisecondsTimeout);
				return OutputCleaner.TrimPrompt(Prompt, OutputCleaner.TrimCommand(command, output));
			}


			public string RunCommand(string command, string waitForResponse, int millisecondsTimeout, ref string output) {
				Regex expect = new Regex(BuildEndOfOutputPattern(waitForResponse), RegexOptions.Compiled);
				string result = Execute(command, expect, millisecondsTimeout, ref output);
				return OutputCleaner.TrimPrompt(Prompt, OutputCleaner.TrimCommand(command, result));
			}

			/// <summary>
			/// Dependencies are disposed first because their cleanup runs rm over this same
			/// session, before exit is sent and the connection is released.
			/// </summary>
			protected override void Dispose(bool disposing) {
				if (disposing) {
					dependencies.Dispose();
					RunCommand("'exit'", "exit", timeoutInMilliseconds);
				}

				base.Dispose(disposing);
			}

			static string GetPromptPattern() {
				return BuildEndOfOutputPattern(null);
			}

			/// <summary>
			/// An empty or null pattern waits only for the escaped prompt; otherwise the caller's
			/// text is used as raw regex in an alternation with it.
			/// </summary>
			static string BuildEndOfOutputPattern(string waitForResponse) {
				if (string.IsNullOrEmpty(waitForResponse)) {
					return Regex.Escape(Prompt);
				} else {
					return string.Format("(?:{0}|{1})", Regex.Escape(Prompt), waitForResponse);
				}
			}

			/// <summary>
			/// Picks a random port from 3000 to 4999 and tries up to 10 times: a timeout or shell
			/// error resets the session and keeps the port, an address-in-use error picks a new
			/// port, and other socket errors rethrow. An eleventh attempt on a new port runs
			/// without any catch.
			/// </summary>
			int StartFileCapture(string remotePath, bool append) {
				Random generator = new Random(DateTime.Now.Millisecond);
				int localPort = generator.Next(3000, 5000);
				int attempt = 0;

				while (attempt < 10) {
					try {
						CaptureStreamToFile(remotePath, localPort, append);
						return localPort;
					} catch (TimeoutException) {
						Reset();
					} catch (ShellCommandException) {
						Reset();
					} catch (SocketException exception) {
						if (exception.ErrorCode == (int)SocketError.AddressAlreadyInUse) {
							localPort = generator.Next(3000, 5000);
						} else {
							throw;
						}
					}

					attempt++;
				}

				localPort = generator.Next(3000, 5000);
				CaptureStreamToFile(remotePath, localPort, append);
				return localPort;
			}

			void SetPrompt(int millisecondsTimeout) {
				using (Tracer tracer = new Tracer()) {
					string command = string.Format("PS1={0}", Prompt);
					// Waits for the echoed assignment followed by the new prompt, allowing
					// whitespace between them.
					Regex expect = new Regex(string.Format(@"{0}\s*{1}\s*", Regex.Escape(command), Regex.Escape(Prompt)), RegexOptions.Compiled);
					Execute(command, expect, millisecondsTimeout);
				}
			}

			void CreateLightShell(int millisecondsTimeout) {
				using (Tracer tracer = new Tracer()) {
					string command = "'bash' --noediting --norc --noprofile --posix";
					// Singleline lets the pattern match across line breaks, up to the first $ or #
					// after the echoed command.
					string expect = OutputCleaner.BuildLineBreakSafePattern(command) + ".*[$#]";
					Execute(command, new Regex(expect, RegexOptions.Compiled | RegexOptions.Singleline), millisecondsTimeout);
				}
			}

			/// <summary>
			/// Sends su -, waits for the password request, sends the root password and waits for
			/// the next line break; output ending in "su: " means the switch was refused.
			/// </summary>
			void Su(int millisecondsTimeout) {
				using (Tracer tracer = new Tracer()) {
					string output = Execute("'su' -", new Regex(@"Password:", RegexOptions.Compiled), millisecondsTimeout);
					output = Execute(RootPassword, new Regex(@"\r\n", RegexOptions.Compiled), millisecondsTimeout);
					tracer.WriteLine("output = [{0}]", output);

					if (output.EndsWith("su: ")) {
						throw new RootSshAuthenticationException();
					}
				}
			}
		}
	}
}

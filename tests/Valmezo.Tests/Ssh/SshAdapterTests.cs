using System;
using System.IO;
using System.Text;
using Xunit;
using Zalvitec.Ssh;
using Zalvitec.Unix.Shell;

namespace Valmezo.Tests.Ssh
{
	/// <summary>
	/// Drives the test SSH host (TestHost) through SshAdapter as Zalvitec.Commands' CommandLayer does: a new adapter,
	/// then Execute, Upload and Download, the shell being opened by the first of them.
	/// </summary>
	public class SshAdapterTests : IDisposable
	{
		private readonly string remoteFile = "/tmp/valmezo-ssh-" + Guid.NewGuid().ToString("N");
		private readonly SshAdapter adapter = new SshAdapter(TestHost.Address, TestHost.User, TestHost.Password, null, TestHost.Port);

		/// <summary>A shell command that the host's sh runs, as CommandLayer's ShellCommandRun.</summary>
		[EsxHostDependency("sh")]
		private class Sh : ShellCommand
		{
			private readonly string script;

			public Sh(string script)
			{
				this.script = script;
			}

			public override string Build(DependencyMappings mappings)
			{
				return base.Build(mappings) + " -c '" + script.Replace("'", "'\\''") + "'";
			}
		}

		public void Dispose()
		{
			if (adapter.Connected)
				adapter.Execute(new Sh("rm -f " + remoteFile));
			adapter.Dispose();
		}

		[Fact]
		public void Execute_RunsChainedCommandsAndReadsEachOutput()
		{
			ShellCommand first = new Sh("echo one");
			ShellCommand second = new Sh("id -un");

			OutputMap outputs = (OutputMap)adapter.Execute(first & second);

			Assert.Equal("one", ((string)outputs[first]).Trim());
			Assert.Equal(TestHost.User, ((string)outputs[second]).Trim());
		}

		[Fact]
		public void Upload_PutsTheFileOnTheHost()
		{
			adapter.Upload(new MemoryStream(Encoding.ASCII.GetBytes("uploaded\n")), remoteFile);

			Assert.Equal("uploaded", ((string)adapter.Execute(new Sh("cat " + remoteFile))).Trim());
		}

		[Fact]
		public void Download_ReadsAFileOfTheHost()
		{
			adapter.Execute(new Sh("printf 'line 1\\nline 2\\n' > " + remoteFile));
			MemoryStream target = new MemoryStream();

			adapter.Download(remoteFile, target);

			Assert.Equal("line 1\nline 2\n", Encoding.ASCII.GetString(target.ToArray()));
		}

		[Fact]
		public void Download_OfAMissingFile_RaisesNoSuchFileOrDirectory()
		{
			Assert.Throws<NoSuchFileOrDirectoryException>(() => adapter.Download(remoteFile, new MemoryStream()));
		}

		[Fact]
		public void Execute_OfAFailingCommand_RaisesShellCommandException()
		{
			Assert.Throws<ShellCommandException>(() => adapter.Execute(new Sh("no-such-command-here")));
		}

		[Fact]
		public void Execute_WithAWrongPassword_RaisesUserSshAuthenticationException()
		{
			using (SshAdapter wrong = new SshAdapter(TestHost.Address, TestHost.User, "not-" + TestHost.Password, null, TestHost.Port))
			{
				Assert.Throws<UserSshAuthenticationException>(() => wrong.Execute(new Sh("true")));
			}
		}
	}
}

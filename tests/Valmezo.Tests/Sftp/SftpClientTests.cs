using System;
using System.Collections.Generic;
using System.Linq;
using Dravelin.Transport.Sftp;
using Xunit;

namespace Valmezo.Tests.Sftp
{
	/// <summary>
	/// Runs the agent daemon's client (Dravelin.Transport.Sftp) against the test host's SFTP subsystem, as the
	/// forms and tools call it. Each test works in a folder of its own in the account's home, holding a file, a
	/// sub-folder and a link to it, made through SSH.NET.
	/// </summary>
	public class SftpClientTests : IDisposable
	{
		private static readonly byte[] Data = { 0x2F, 0x00, 0x64, 0x00, 0xFF, 0x0A };
		private readonly Renci.SshNet.SftpClient host = new Renci.SshNet.SftpClient(TestHost.Address, TestHost.Port, TestHost.User, TestHost.Password);
		private readonly SftpClient client = new SftpClient();
		private readonly string folder;

		public SftpClientTests()
		{
			host.Connect();
			folder = host.WorkingDirectory + "/sftp-" + Guid.NewGuid().ToString("N");
			host.CreateDirectory(folder);
			host.CreateDirectory(folder + "/sub");
			host.WriteAllBytes(folder + "/data.bin", Data);
			host.SymbolicLink(folder + "/sub", folder + "/link");
		}

		public void Dispose()
		{
			client.Disconnect();
			foreach (var entry in host.ListDirectory(folder).Where(e => e.Name != "." && e.Name != ".."))
				entry.Delete();
			host.DeleteDirectory(folder);
			host.Dispose();
		}

		private bool Connect(string password = null, string port = null)
		{
			return client.Connect(TestHost.Address, TestHost.User, password ?? TestHost.Password, port ?? TestHost.Port.ToString());
		}

		[Fact]
		public void Connects_and_reads_the_daemon_version()
		{
			Assert.True(Connect());
			uint version = client.GetVersion();
			ushort major = (ushort)(version >> 16), minor = (ushort)version;
			Assert.False(major < SftpVersion.majorVersion || (major == SftpVersion.majorVersion && minor < SftpVersion.minorVersion));
			Assert.True(client.Disconnect());
		}

		[Fact]
		public void Lists_a_folder_with_its_file_sub_folder_and_link()
		{
			Assert.True(Connect());
			Dictionary<string, SftpDirEntry> entries = new Dictionary<string, SftpDirEntry>();
			foreach (SftpDirEntry entry in client.ListDir(folder, 1))
				entries.Add(entry.entry, entry);

			Assert.Equal(new[] { ".", "..", "data.bin", "link", "sub" }, entries.Keys.OrderBy(k => k, StringComparer.Ordinal));
			Assert.Equal(SftpDirEntryType.File, entries["data.bin"].type);
			Assert.Equal(SftpDirEntryType.Dir, entries["sub"].type);
			Assert.Equal(SftpDirEntryType.Link, entries["link"].type);
			Assert.Equal(SftpDirEntryType.Dir, entries["link"].extType);
		}

		[Fact]
		public void Reads_a_file_whole_then_removes_it()
		{
			Assert.True(Connect());
			SftpFile file = client.OpenFile(folder + "/data.bin", 3u);
			ulong size = file.GetSize();
			byte[] buffer = new byte[size];

			Assert.Equal((ulong)Data.Length, size);
			Assert.Equal(Data.Length, file.ReadFile(buffer, (int)size));
			Assert.Equal(Data, buffer);
			Assert.True(file.Close());
			Assert.True(client.RemoveFile(folder + "/data.bin"));
			Assert.False(client.FileExists(folder + "/data.bin"));
		}

		[Fact]
		public void Creates_a_folder_that_is_missing()
		{
			Assert.True(Connect());
			Assert.False(client.FileExists(folder + "/target"));
			Assert.True(client.CreateDir(folder + "/target"));
			Assert.True(client.FileExists(folder + "/target"));
		}

		[Fact]
		public void Removing_a_link_keeps_the_file_it_leads_to()
		{
			host.SymbolicLink(folder + "/data.bin", folder + "/file-link");
			Assert.True(Connect());
			Assert.True(client.RemoveFile(folder + "/file-link"));
			Assert.True(host.Exists(folder + "/data.bin"));
			Assert.DoesNotContain(client.ListDir(folder, 1).Cast<SftpDirEntry>(), e => e.entry == "file-link");
		}

		[Theory]
		[InlineData("wrong-password", null, 1326u)]	// ERROR_LOGON_FAILURE
		[InlineData(null, "1", 10061u)]	// WSAECONNREFUSED
		public void A_failed_connection_tells_why(string password, string port, uint error)
		{
			Assert.False(Connect(password, port));
			Assert.Equal(error, client.LastError());
			Assert.Null(client.ListDir(folder, 1));
			Assert.False(client.RemoveFile(folder + "/data.bin"));
			Assert.True(client.Disconnect());
		}

		[Fact]
		public void A_missing_file_is_neither_opened_nor_removed()
		{
			Assert.True(Connect());
			Assert.Null(client.OpenFile(folder + "/missing.hmb", 3u));
			Assert.Equal(2u, client.LastError());	// ERROR_FILE_NOT_FOUND
			Assert.False(client.RemoveFile(folder + "/missing.hmb"));
		}

		[Theory]
		[InlineData("422", "sftp://root:vmware@esx:422/vmfs/volumes/ds1/vm/vm.vmdk")]
		[InlineData(null, "sftp://root:vmware@esx/vmfs/volumes/ds1/vm/vm.vmdk")]
		public void Makes_sftp_style_paths(string port, string expected)
		{
			Assert.Equal(expected, SftpPathHelper.MakeSftpPath("esx", port, "root", "vmware", "/vmfs/volumes/ds1/vm/vm.vmdk"));
		}
	}
}

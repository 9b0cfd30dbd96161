using System;
using System.IO;
using System.Text;
using Xunit;
using Zalvitec.Commands;
using Zalvitec.Unix.Shell;

namespace Valmezo.Tests.Commands
{
	/// <summary>
	/// Runs Zalvitec.Commands' CommandLayer against the test SSH host (TestHost) as SharedCore and vcclient call it:
	/// shell code, the file-size and file-exists helpers that it uploads, the runner script, upload and download.
	/// </summary>
	public class CommandLayerTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance per test, so each test has its own remote file, removed in
		/// Dispose.
		/// </summary>
		private readonly string remoteFile = "/tmp/valmezo-cmd-" + Guid.NewGuid().ToString("N");
		private readonly CommandLayer layer = new CommandLayer(TestHost.Address, TestHost.User, TestHost.Password, null, TestHost.Port);

		public void Dispose()
		{
			// -f keeps the removal from failing when a test never created the file.
			layer.RunShellCode("rm -f " + remoteFile);
		}

		[Fact]
		public void RunShellCode_ReturnsTheOutputAndPassesItOn()
		{
			string output = string.Empty;

			// The output is passed on while the command runs (ResizerForVirtualDrive watches parted's through it).
			string answer = layer.RunShellCode("sleep 0.3; echo 'it''s' $((6 * 7))", ref output);

			// 'it''s' is two quoted words that the shell joins into its, and $((6 * 7)) gives 42.
			Assert.Equal("its 42", answer.Trim());
			Assert.Contains("its 42", output);
		}

		[Fact]
		public void UploadFileInESX_ThenItsSizeAndThatItExists()
		{
			// Twelve ASCII bytes, so the size read back is 12.
			layer.UploadFileInESX(new MemoryStream(Encoding.ASCII.GetBytes("twelve bytes")), remoteFile);

			Assert.Equal(12, Convert.ToInt64(layer.RunShellGetFileSize(remoteFile)));
			Assert.Equal("OK", layer.RunShellIfFileExist(remoteFile).Trim());
		}

		[Fact]
		public void DownloadFileOfESX_ReadsTheFile()
		{
			layer.RunShellCode("printf 'a\\nb\\n' > " + remoteFile);
			MemoryStream target = new MemoryStream();

			layer.DownloadFileOfESX(remoteFile, target);

			Assert.Equal("a\nb\n", Encoding.ASCII.GetString(target.ToArray()));
		}

		[Fact]
		public void OfAMissingFile_ExistsSaysErrorAndSizeRaisesNoSuchFile()
		{
			Assert.Contains("ERROR", layer.RunShellIfFileExist(remoteFile));
			Assert.Throws<NoSuchFileOrDirectoryException>(() => layer.RunShellGetFileSize(remoteFile));
		}

		[Theory]
		[InlineData("echo ran > {0}; cat {0}", "ran", false)]
		[InlineData("ls {0}", "No such file", true)]
		public void RunCommandRunerScript_RunsTheCodeAndSaysErrorWhenItFails(string code, string expected, bool error)
		{
			// The remote file does not exist here, so ls fails and the output should say ERROR.
			string output = layer.RunCommandRunerScript(new[] { string.Format(code, remoteFile) });

			Assert.Contains(expected, output);
			Assert.Equal(error, output.Contains("ERROR"));
		}
	}
}

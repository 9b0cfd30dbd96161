/*
 * Checks the client's mail senders and the services section written into a migration INI. SMTP
 * reports go to a one-shot TcpListener on a free loopback port, whose task plays the server and
 * returns the whole dialogue as text. MAPI reports land as .eml files in the folder named by
 * VALMEZO_MAPI_OUTBOX. Outcomes are polled with WaitFor: files appearing or vanishing, or messages
 * reaching a MemoryAppender that the static constructor adds to the log4net root. Attachments are
 * log files written under a netmail folder of the tests' data root.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Serialization;
using Dravelin.SharedCore.Services;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Xunit;

namespace Valmezo.Tests.NetMail
{
	/// <summary>
	/// E-mail reports as the client's support form sends them, by SMTP (to a listener on 127.0.0.1 that the test
	/// starts) or by MAPI (into the outbox folder of the MAPI33 stand-in, VALMEZO_MAPI_OUTBOX), and the Windows
	/// services plan of a task written into its migration INI. The senders work in the background and report
	/// their errors to the log, which the tests read.
	/// </summary>
	public class NetMailTests
	{
		/// <summary>
		/// Lives for the whole test process, so events from every test gather in it; each test
		/// waits for text of its own case.
		/// </summary>
		private static readonly MemoryAppender log = new MemoryAppender();
		private static readonly string folder = Path.Combine(TestApplication.Root, "netmail");

		static NetMailTests()
		{
			Log.Debug("mail tests");
			((Hierarchy)LogManager.GetRepository(typeof(Log).Assembly)).Root.AddAppender(log);
			Directory.CreateDirectory(folder);
		}

		#region Helpers

		/// <summary>One SMTP dialogue on 127.0.0.1: answers every command; gives the commands and data that arrived.</summary>
		private static Task<string> ListenOnce(TcpListener listener)
		{
			// Runs on a pool thread so the test can send meanwhile; AcceptTcpClient blocks until
			// the sender connects.
			return Task.Run(() =>
			{
				using (TcpClient client = listener.AcceptTcpClient())
				{
					StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII);
					StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
					StringBuilder received = new StringBuilder();
					writer.WriteLine("220 localhost SMTP");
					// Every command but DATA is answered 250; the loop ends at QUIT, which is not
					// recorded, or when the client closes the stream.
					for (string line; (line = reader.ReadLine()) != null && line != "QUIT";)
					{
						received.AppendLine(line);
						if (line != "DATA")
						{
							writer.WriteLine("250 OK");
							continue;
						}
						writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
						// After DATA, the message's headers and body are recorded line by line up
						// to the lone dot.
						while ((line = reader.ReadLine()) != ".")
							received.AppendLine(line);
						writer.WriteLine("250 OK queued");
					}
					writer.WriteLine("221 Bye");
					// Stopping the listener here means it serves this one dialogue only.
					listener.Stop();
					return received.ToString();
				}
			});
		}

		private static TcpListener Listener()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			return listener;
		}

		/// <summary>
		/// deleteLogs is true, which is why the SMTP tests wait for the attachment to disappear.
		/// </summary>
		private static SmtpMessage Report(int port, string[] to, string attachment)
		{
			return new SmtpMessage
			{
				subject = "Support mail", toAddresses = to, body = "Task srv01 finished.", pathToAttachments = new[] { attachment },
				host = IPAddress.Loopback.ToString(), port = (ushort)port, username = "vconverter", password = "smtp-pass",
				fromAddress = "vconverter@localhost", deleteLogs = true
			};
		}

		private static string LogFile()
		{
			string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".log");
			File.WriteAllText(path, "migration log\n");
			return path;
		}

		private static string UseOutbox(string outbox)
		{
			Environment.SetEnvironmentVariable("VALMEZO_MAPI_OUTBOX", outbox);
			return outbox;
		}

		private static void WaitFor(Func<bool> condition)
		{
			// Up to 300 polls at 100 ms, about 30 seconds, then one more check that either passes
			// or fails the test.
			for (int i = 0; i < 300 && !condition(); i++)
				Thread.Sleep(100);
			Assert.True(condition());
		}

		private static void WaitForLog(string text)
		{
			WaitFor(() => log.GetEvents().Any(e => e.RenderedMessage.Contains(text)));
		}

		#endregion

		[Fact]
		public void ReportIsSentBySmtpWithItsLogAttached()
		{
			TcpListener listener = Listener();
			Task<string> received = ListenOnce(listener);
			string attachment = LogFile();

			// The port is read from LocalEndpoint after Start, when port 0 has been replaced by
			// the assigned one.
			SmtpHelper.Instance().SendMessage(Report(((IPEndPoint)listener.LocalEndpoint).Port, new[] { "support@vendor.example" }, attachment));

			// Result is the whole recorded dialogue once the listener task has returned.
			Assert.True(received.Wait(TimeSpan.FromSeconds(30)));
			Assert.Contains("MAIL FROM:<vconverter@localhost>", received.Result);
			Assert.Contains("RCPT TO:<support@vendor.example>", received.Result);
			Assert.Contains("Subject: Support mail", received.Result);
			Assert.Contains("Task srv01 finished.", received.Result);
			Assert.Contains("filename=" + Path.GetFileName(attachment), received.Result);
			// Deletion of the attachment is polled for, as it can happen after the dialogue has
			// ended.
			WaitFor(() => !File.Exists(attachment));
		}

		[Theory]
		[InlineData(true, "System.Net.Mail.SmtpException")]
		[InlineData(false, "Sending message over SMTP failed")]
		public void SmtpReportToAnUnreachableServerOrWithoutRecipientIsLogged(bool withRecipient, string logged)
		{
			TcpListener listener = Listener();
			// A port that was just assigned and then released, so nothing listens there and the
			// connection fails.
			int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			string attachment = LogFile();

			SmtpHelper.Instance().SendMessage(Report(closedPort, withRecipient ? new[] { "support@vendor.example" } : new string[0], attachment));

			// With a recipient the connection attempt fails and an SmtpException is logged; with
			// none the helper logs its own failure text. The attachment is deleted in both cases.
			WaitForLog(logged);
			WaitFor(() => !File.Exists(attachment));
		}

		[Fact]
		public void ReportIsSentByMapiIntoTheOutbox()
		{
			// The variable is process-wide; each MAPI test points it at a folder of its own so
			// mails from one do not count in another.
			string outbox = UseOutbox(Path.Combine(folder, "outbox"));
			string attachment = LogFile();
			Assert.True(MapiHelper.Instance().IsMapiAccessble());

			MapiHelper.Instance().SendMessage(new MapiMessage
			{
				subject = "Support mail", toAddresses = new[] { "support@vendor.example" }, body = "Task srv01 finished.",
				pathToAttachments = new[] { attachment }, deleteLogs = false
			});

			// Exactly one .eml must appear in this outbox.
			WaitFor(() => Directory.GetFiles(outbox, "*.eml").Length == 1);
			string mail = File.ReadAllText(Directory.GetFiles(outbox, "*.eml")[0]);
			Assert.Contains("To: support@vendor.example", mail);
			Assert.Contains("Subject: Support mail", mail);
			Assert.Contains("Task srv01 finished.", mail);
			Assert.Contains("filename=" + Path.GetFileName(attachment), mail);
			// The attachment is base64-encoded in the mail, so the encoded log text is searched
			// for.
			Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("migration log\n")), mail);
			// deleteLogs is false here, so the attachment must still be there.
			Assert.True(File.Exists(attachment));
		}

		[Theory]
		[InlineData(new string[0], "NO_RECIPIENTS")]
		[InlineData(new[] { "support" }, "Send problems: support")]
		public void MapiReportWithoutAResolvableRecipientIsNotSent(string[] to, string logged)
		{
			// The folder name carries the recipient count, which gives each case its own outbox.
			string outbox = UseOutbox(Path.Combine(folder, "outbox-" + to.Length));

			MapiHelper.Instance().SendMessage(new MapiMessage { subject = "Support mail", toAddresses = to, body = "Task srv01 finished." });

			WaitForLog(logged);
			Assert.Empty(Directory.GetFiles(outbox));
		}

		[Fact]
		public void MapiIsUnavailableWhenTheMailSystemCannotStart()
		{
			// The variable points at a file, not a folder, and in that case MAPI is reported
			// unavailable.
			UseOutbox(LogFile());

			Assert.False(MapiHelper.Instance().IsMapiAccessble());
		}

		[Fact]
		public void ServicesPlanOfATaskIsWrittenIntoItsMigrationIni()
		{
			MigrationTask task = new MigrationTask(MigrationMode.Manual) { SourceServer = new InvComputer("127.0.0.1") };
			// Spooler gets two physical entries and one virtual; only the last physical state,
			// Stopped, must reach the INI.
			task.ServiceManager.UpdateMigrationServices(new MigrationServiceInfo(ServiceSettingsType.Physical, "Spooler", "Print Spooler", "Paused"));
			task.ServiceManager.UpdateMigrationServices(new MigrationServiceInfo(ServiceSettingsType.Virtual, "Spooler", "Print Spooler", "Disabled"));
			task.ServiceManager.UpdateMigrationServices(new MigrationServiceInfo(ServiceSettingsType.Physical, "Spooler", "Print Spooler", "Stopped"));
			MemoryStream stream = new MemoryStream();
			// The task is round-tripped through BinaryFormatter with
			// ToSnowballDeserializationBinder, so the plan written is the one that survives
			// serialization.
			new BinaryFormatter().Serialize(stream, task);
			stream.Position = 0;
			task = (MigrationTask)new BinaryFormatter { Binder = new ToSnowballDeserializationBinder() }.Deserialize(stream);

			// TempFolder is set before MigrationConfigFilePath is used, and the INI's existing
			// [migration] lines must come through unchanged.
			task.TempFolder = Directory.CreateDirectory(Path.Combine(folder, "task")).FullName;
			File.WriteAllText(task.MigrationConfigFilePath, "[migration]\nmode=manual\n");
			task.ServiceManager.SaveForMigration(task.MigrationConfigFilePath);

			// Blank lines are filtered out; the physical section lists the display name, the
			// virtual section the service name, each between two border lines.
			string border = ";-----------------------------------------------------------------";
			Assert.Equal(new[]
			{
				"[migration]", "mode=manual",
				"[physical_services]", border, "Print Spooler = Stopped", border,
				"[virtual_services]", border, "Spooler = Disabled", border
			}, File.ReadAllLines(task.MigrationConfigFilePath).Where(line => line.Length > 0));
		}
	}
}

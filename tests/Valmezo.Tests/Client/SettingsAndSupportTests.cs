/*
 * Drives the client's file jobs from its GUI on the UI thread and checks what they leave behind.
 * Each test prepares files or settings, queues scripted steps with Ui.Play, triggers the action,
 * and then checks the gathered message texts, the written files and the global
 * UserSettings.Current. The ChooseFile and Confirm helpers, and the inline steps, answer the file
 * dialogs and message boxes as those windows appear. A step returns false while the window it
 * needs is not found. The tests share UserSettings.Current, MainForm.UserProfiles and folders
 * under TestApplication.Root, so the settings test puts back what it changed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.Valmezo.Client.Common.XmlStore;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.Valmezo.Client.Helpers;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using ICSharpCode.SharpZipLib.Zip;
using Valmezo.Tests.Gui;
using Xunit;

namespace Valmezo.Tests.Client
{
	/// <summary>
	/// The client's jobs on files, as its main window joins them, under an X display: the "Systems to convert" list's
	/// CSV import and export, File > Export / Import settings (behind the licence gate), and Help > Support (the logs
	/// packed and sent by MAPI).
	/// </summary>
	[Collection("Gui")]
	public class SettingsAndSupportTests
	{
		[Fact]
		public void SystemsToConvertImportsTheComputersOfACsvFileCountsTheLineItCannotReadAndExportsTheList()
		{
			// The file is written with the current UI culture's list separator rather than a fixed
			// comma, because that is the separator the import and export read and write; under
			// en-US it is "," and the header becomes "Name,UserID,Password".
			string separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
			string folder = Directory.CreateDirectory(Path.Combine(TestApplication.Root, "systems")).FullName;
			string imported = Path.Combine(folder, "systems.csv");
			// Two of these rows are computers and one is unreadable, which gives the "2 imported,
			// 1 could not be imported" summary checked after the run.
			File.WriteAllLines(imported, new[]
			{
				string.Join(separator, "Name", "UserID", "Password"),
				string.Join(separator, "localhost", "", ""),
				"a line that is no computer",
				string.Join(separator, "127.0.0.1", "admin", "secret")
			});
			// The name has no extension; the check reads exported + ".csv", so the export adds it.
			string exported = Path.Combine(folder, "exported");
			// The list starts empty so that the final check on SystemsToConvert sees only the two
			// imported computers.
			UserSettings.Current.SystemsToConvert = new List<InvComputer>();
			List<string> messages = new List<string>();
			Ui.Run(() =>
			{
				// the tab of the main window's network browser
				using (Form form = new Form { Width = 400, Height = 400 })
				{
					SystemsToConvertControl systems = new SystemsToConvertControl { Dock = DockStyle.Fill };
					form.Controls.Add(systems);
					form.Show();
					systems.Initialize();
					// The steps are queued before the click because the click opens the file
					// dialog and then the result box, and the test goes on only after those are
					// answered.
					Ui.Play(() => ChooseFile(imported), Confirm(messages));
					Ui.Child<Button>(systems, "buttonImport").PerformClick();
					ListView list = Ui.Child<ListView>(systems, "listSystemsToConvert");
					// The items are not all present when the click returns, so messages are pumped
					// until two rows show or ten seconds pass.
					DateTime until = DateTime.Now.AddSeconds(10);
					while (DateTime.Now < until && list.Items.Count < 2)
						Application.DoEvents();
					Assert.Equal(new[] { "127.0.0.1 (127.0.0.1)", "LOCALHOST (127.0.0.1)" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

					// The export reuses the same Confirm list, so its summary becomes the second
					// entry, messages[1].
					Ui.Play(() => ChooseFile(exported), Confirm(messages));
					Ui.Child<Button>(systems, "buttonExport").PerformClick();
				}
			});

			Assert.StartsWith("2 computers were imported, 1 could not be imported.", messages[0]);
			Assert.Contains("\"a line that is no computer\": A line of the file could not be read.", messages[0]);
			Assert.Equal("2 computers were exported.", messages[1]);
			// The exported rows follow the list's order under the header, and LOCALHOST keeps its
			// empty user and password fields.
			Assert.Equal(new[] { string.Join(separator, "Name", "UserID", "Password"), string.Join(separator, "127.0.0.1", "admin", "secret"), string.Join(separator, "LOCALHOST", "", "") },
				File.ReadAllLines(exported + ".csv"));
			// Only the names are compared, sorted, so this check does not depend on the order of
			// the settings list.
			Assert.Equal(new[] { "127.0.0.1", "LOCALHOST" }, UserSettings.Current.SystemsToConvert.Select(c => c.Name).OrderBy(n => n));
		}

		[Fact]
		public void AComputerWhosePasswordHoldsTheListSeparatorIsExportedAndImportedBack()
		{
			string separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
			// The file goes through the CSV class directly, without the control or any dialog.
			string file = Path.Combine(Directory.CreateDirectory(Path.Combine(TestApplication.Root, "systems")).FullName, "separator.csv");
			List<InvComputer> imported = null;
			string errors = null;
			Ui.Run(() =>
			{
				// the Systems to convert list's export, then its import of the same file
				InvComputerCSVImportExport csv = new InvComputerCSVImportExport();
				// The password holds the separator itself, so splitting the line on the separator
				// alone would give four fields instead of three.
				csv.Save(file, new List<InvComputer> { new InvComputer("127.0.0.1") { CachedLogin = new InvLogin("admin", "pass" + separator + "word") } });
				// Load reports unreadable lines through the returned object; its empty text means
				// every line was read.
				errors = csv.Load(file, out imported).ToString();
			});

			Assert.Equal("", errors);
			InvLogin login = Assert.Single(imported).CachedLogin;
			Assert.Equal(new[] { "admin", "pass" + separator + "word" }, new[] { login.Username, login.Password });
		}

		[Fact]
		public void SettingsExportedWithTwoUserProfilesComeBackOnImportAndAFileThatIsNoSettingsFileChangesNothing()
		{
			string folder = Directory.CreateDirectory(Path.Combine(TestApplication.Root, "settings")).FullName;
			string settings = Path.Combine(folder, "settings.xml");
			// This file is well-formed XML but not in the settings format, so it exercises the
			// import's refusal path.
			string notSettings = Path.Combine(folder, "notes.xml");
			File.WriteAllText(notSettings, "<notes><note>not the client's settings</note></notes>");
			// The current values are kept so that the finally block can put them back for the
			// other tests.
			List<InvUserProfile> profiles = MainForm.UserProfiles.Profiles;
			int maxTasks = UserSettings.Current.MaxRunningTasks;
			string smtpHost = UserSettings.Current.SmtpHost;
			profiles.Clear();
			// Two profiles, the first one marked default, give the import a list and a default to
			// bring back.
			profiles.Add(new InvUserProfile("Domain admin", @"EXAMPLE\admin", "secret") { IsDefault = true });
			profiles.Add(new InvUserProfile("Local admin", "administrator", "local-secret"));
			UserSettings.Current.DefaultUserProfile = "Domain admin";
			UserSettings.Current.MaxRunningTasks = 5;
			UserSettings.Current.SmtpHost = "mail.example.com";
			List<string> messages = new List<string>();
			bool exportedOk = false, notImported = true, imported = true;
			Ui.Run(() =>
			{
				// File > Export settings and File > Import settings, past their file dialogs
				InvApplication.ProductActivator = new ValmezoActivator();
				try
				{
					exportedOk = new ExportSettings(settings, MainForm.UserProfiles, ServerStorageManager.ServerStorage).Save();

					// the user changes them, then picks a file that is not a settings file
					profiles.Clear();
					UserSettings.Current.DefaultUserProfile = null;
					UserSettings.Current.MaxRunningTasks = 2;
					UserSettings.Current.SmtpHost = null;
					Ui.Play(Confirm(messages));
					// The failed load returns false, and the checks right after it show that
					// nothing was overwritten.
					notImported = new ImportSettings(notSettings, MainForm.UserProfiles, ServerStorageManager.ServerStorage).Load();
					Assert.Empty(MainForm.UserProfiles.Profiles);
					Assert.Null(UserSettings.Current.DefaultUserProfile);
					Assert.Equal(2, UserSettings.Current.MaxRunningTasks);
					Assert.Null(UserSettings.Current.SmtpHost);

					Ui.Play(Confirm(messages));
					// The Confirm step queued just before collects the message from the licence
					// service.
					imported = new ImportSettings(settings, MainForm.UserProfiles, ServerStorageManager.ServerStorage).Load();
				}
				finally
				{
					InvApplication.ProductActivator = null;
				}
			});

			try
			{
				Assert.True(exportedOk);
				Assert.False(notImported);
				Assert.Equal(new[] { @"Domain admin EXAMPLE\admin secret", "Local admin administrator local-secret" },
					MainForm.UserProfiles.Profiles.Select(p => p.Name + " " + p.Login + " " + p.Password));
				Assert.Equal("Domain admin", UserSettings.Current.DefaultUserProfile);
				Assert.Equal(5, UserSettings.Current.MaxRunningTasks);
				Assert.Equal("mail.example.com", UserSettings.Current.SmtpHost);
				// the imported ESX servers need the licence service, which refuses behind the gate: it says so, and the rest is back
				Assert.False(imported);
				// Each Load adds exactly one message: the first comes from notes.xml and the
				// second from the real settings file.
				Assert.Equal(new[] { "The settings file could not be loaded. Unable to xml deserialize", "The licence service reported: serial number not found." }, messages);
			}
			finally
			{
				// the user profiles and settings, in memory and saved, as the other tests find them
				profiles.Clear();
				UserSettings.Current.DefaultUserProfile = null;
				UserSettings.Current.MaxRunningTasks = maxTasks;
				UserSettings.Current.SmtpHost = smtpHost;
				// The saved copies are rewritten as well, because other tests read profiles and
				// settings back from disk.
				MainForm.UserProfiles.Save(true);
				UserSettings.Current.Save();
			}
		}

		[Fact]
		public void SupportPacksTheClientAndToolLogsAndSendsThemWithTheCommentOnceNoToolHoldsItsLog()
		{
			string outbox = Path.Combine(TestApplication.Root, "support-outbox");
			// The MAPI send writes its mail into this folder, where the test later reads a single
			// .eml file.
			Environment.SetEnvironmentVariable("VALMEZO_MAPI_OUTBOX", outbox);
			// Init is needed before LogsFolderFullPath gives the folder in which the tool log is
			// placed.
			LogsManager.Init();
			string toolLog = Path.Combine(LogsManager.LogsFolderFullPath, "vcarcinfo.log");
			// A log in the logs folder is packed under "Tools/" in the archive, as the entry check
			// below expects.
			File.WriteAllText(toolLog, "ArcInfo: MINWINPC read");
			Log.Info("The user asks the support");
			UserSettings.Current.NotificationMethod = 0;
			string comment = "The conversion of MINWINPC stops at 40 %.", failed = null, archive = null;
			List<string> messages = new List<string>();
			Ui.Run(() =>
			{
				// The first step sets this variable and the later steps read it through the
				// closures.
				Form support = null;
				Func<Control> result = () => Ui.Child<Control>(support, "linkLabelResult");
				// The lock with FileShare.None makes the first send fail with a sharing violation
				// until the second step disposes it.
				FileStream held = new FileStream(toolLog, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
				Ui.Play(
					() =>
					{
						support = Ui.Find("SupportForm");
						if (support == null)
							return false;
						Ui.Child<Control>(support, "textResult").Text = comment;
						return Ui.Click(Ui.Child<Button>(support, "buttonSend"));
					},
					() =>
					{
						// the tool writing its log lets it go, and the user sends again
						if (!Ui.Child<Button>(support, "buttonSend").Enabled || result().Text == "The archive is not prepared yet.")
							return false;
						failed = result().Text;
						// The lock is released before the resend so that the archive can read the
						// tool log.
						held.Dispose();
						return Ui.Click(Ui.Child<Button>(support, "buttonSend"));
					},
					Confirm(messages),
					() => (archive = result().Text).EndsWith(".zip") && Ui.Click(Ui.Child<Button>(support, "buttonClose")));
				// Help > Support
				MainForm.OnToolSupportClicked(null, EventArgs.Empty);
				DateTime until = DateTime.Now.AddSeconds(10);
				// The mail file can appear after the form has closed, so messages are pumped until
				// the outbox holds a file or ten seconds pass.
				while (DateTime.Now < until && !(Directory.Exists(outbox) && Directory.GetFiles(outbox).Length > 0))
					Application.DoEvents();
			});

			Assert.StartsWith("The logs could not be sent. Please send " + Log.File + " and " + LogsManager.LogsFolderFullPath + " by hand.", failed);
			Assert.Contains("Reason: Sharing violation", failed);
			Assert.Equal(new[] { "The logs were sent." }, messages);
			// The archive name carries a date and a time: eight digits, then six digits.
			Assert.Matches(@"^Logs_\d{8}_\d{6}\.zip$", Path.GetFileName(archive));
			using (ZipFile zip = new ZipFile(archive))
				Assert.Superset(new HashSet<string> { Path.GetFileName(Log.File), "Tools/vcarcinfo.log", "Tools/vUtils.log" }, new HashSet<string>(zip.Cast<ZipEntry>().Select(e => e.Name)));
			string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(outbox, "*.eml")));
			Assert.Contains("To: support@vendor.example", mail);
			Assert.Contains("Subject: Support mail", mail);
			Assert.Contains(comment, mail);
			Assert.Contains("filename=" + Path.GetFileName(archive), mail);
		}

		[Fact]
		public void AnArchiveAskedForAfterASendThatFailedIsNotSent()
		{
			LogsManager.Init();
			string toolLog = Path.Combine(LogsManager.LogsFolderFullPath, "vcarcinfo.log");
			File.WriteAllText(toolLog, "ArcInfo: MINWINPC read");
			UserSettings.Current.NotificationMethod = 0;
			string archive = null;
			List<string> messages = new List<string>();
			Ui.Run(() =>
			{
				Form support = null;
				Func<Control> result = () => Ui.Child<Control>(support, "linkLabelResult");
				// As in the previous test, the locked tool log makes the first send fail.
				FileStream held = new FileStream(toolLog, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
				Ui.Play(
					() => (support = Ui.Find("SupportForm")) != null && Ui.Click(Ui.Child<Button>(support, "buttonSend")),
					() =>
					{
						// the send fails while a tool holds its log; the tool lets it go and the user asks for the archive only
						if (!Ui.Child<Button>(support, "buttonArchive").Enabled || result().Text == "The archive is not prepared yet.")
							return false;
						held.Dispose();
						// After the failed send, the user asks only for the archive.
						return Ui.Click(Ui.Child<Button>(support, "buttonArchive"));
					},
					() =>
					{
						// Any message box shown here is recorded and closed, and the step keeps
						// waiting; the empty message list asserted below shows that no "sent"
						// confirmation appeared.
						Form box = Ui.Find("InvMessageBoxForm");
						if (box != null)
						{
							messages.Add(Ui.Text(box));
							Ui.Press(box, DialogResult.OK);
							return false;
						}
						return (archive = result().Text).EndsWith(".zip") && Ui.Click(Ui.Child<Button>(support, "buttonClose"));
					});
				// Help > Support
				MainForm.OnToolSupportClicked(null, EventArgs.Empty);
			});

			// An archive is still produced, even though nothing is sent.
			Assert.Matches(@"^Logs_\d{8}_\d{6}\.zip$", Path.GetFileName(archive));
			Assert.Empty(messages);
		}

		/// <summary>
		/// A step that types the file name into the open or save file dialog (Mono's own dialog form) and presses its
		/// Open or Save button.
		/// </summary>
		private static bool ChooseFile(string fileName)
		{
			// The step does nothing until the file dialog is shown.
			Form dialog = Ui.Find("DialogForm");
			if (dialog == null)
				return false;
			// The file name box is the only combo box with DropDown style; Single throws if there
			// are none or several.
			dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
			// The dialog's AcceptButton is its Open or Save button, depending on how the dialog
			// was opened.
			return Ui.Click((Button)dialog.AcceptButton);
		}

		/// <summary>A step that keeps the message of the message box shown and presses its OK.</summary>
		private static Func<bool> Confirm(List<string> messages)
		{
			return () =>
			{
				// The message text is recorded only when a box is found, but Ui.Press is called
				// either way, so Ui.Press decides what the step returns when no box is found.
				Form box = Ui.Find("InvMessageBoxForm");
				if (box != null)
					messages.Add(Ui.Text(box));
				return Ui.Press(box, DialogResult.OK);
			};
		}
	}
}

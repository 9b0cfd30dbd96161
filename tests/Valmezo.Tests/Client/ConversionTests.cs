using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode;
using Dravelin.Valmezo.Client.Gui.Main.Scheduler;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Valmezo.Tests.Gui;
using Xunit;

namespace Valmezo.Tests.Client
{
	/// <summary>
	/// Conversions as the client's main window runs them (behind the licence gate): a scheduled batch task started by
	/// the task scheduler runs until the licence service (the vUtils stand-in) refuses its check-out, with the rows of
	/// its Conversion Monitor and its start and finish notices (the finish notice in the advanced report format) in
	/// the MAPI33 stand-in's outbox; a started task that waits for its turn under the running-tasks limit is stopped
	/// from its row.
	/// </summary>
	[Collection("Gui")]
	public class ConversionTests
	{
		/// <summary>
		/// Two recipients separated by ';' as the settings take them; the notices' To header lists
		/// them separated by ", ".
		/// </summary>
		private const string Recipients = "ops@example.com;lead@example.com";

		/// <summary>A batch task that copies the D: volume of this computer to a shared folder, due now.</summary>
		private static MigrationTask NewScheduledTask()
		{
			PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList() };
			// 10L << 30 is 10 GiB (10 737 418 240 bytes), which the finish report shows as
			// "10.00GB".
			disk.LogicalDisks.Add(new LogicalDisk("D:") { FileSystem = "NTFS", Size = 10L << 30, Migrate = true, Index = 1 });
			// StartDateTime is set when this runs, after the scheduler has started, so the task is
			// already due when it is added.
			return new MigrationTask(MigrationMode.Batch)
			{
				SourceServer = new InvComputer("localhost") { PhysicalDisks = new PhysicalDisksList { disk } },
				TargetType = MigrationTask.TargetTypeCodes.NetworkSharedFolder, TargetServer = new InvComputer("127.0.0.1"),
				TargetVMName = "srv01", TargetFolder = @"\\127.0.0.1\vms", StartDateTime = DateTime.Now
			};
		}

		/// <summary>
		/// Runs the body with a fresh outbox and the task scheduler that the main window starts. The client opens one
		/// main window a process (the client tests open it), so a task's row (as the main window's batch tool adds
		/// it) stands in a form of its own. The outbox is set once the notices of the tests before are sent (see
		/// <see cref="Sending"/>). The tasks that the body adds are stopped and removed and the settings that it
		/// changes are put back, also when it fails.
		/// </summary>
		private static void WithScheduler(Action<Form, string> body)
		{
			// A new folder each run, so counting its .eml files sees only this test's notices.
			string outbox = Path.Combine(TestApplication.Root, "outbox-" + Guid.NewGuid().ToString("N"));
			Ui.Run(() =>
			{
				// This waits before the variable changes, because a session still sending writes
				// into the outbox of an earlier test.
				WaitFor(() => !Sending());
				Environment.SetEnvironmentVariable("VALMEZO_MAPI_OUTBOX", outbox);
				UserSettings settings = UserSettings.Current;
				bool limit = settings.LimitRunningTasks;
				int maxTasks = settings.MaxRunningTasks;
				bool advanced = settings.EmailUseAdvancedReportMessageFormat, attachLogs = settings.EmailAttachFailedLogs;
				// The tasks that the body adds are the ones past this count, and only those are
				// stopped and removed in finally.
				int held = MigrationManager.Current.BatchTaskManagers.Count;
				InvApplication.ProductActivator = new ValmezoActivator();
				settings.ShowTips = false;
				settings.EmailEnableNotyfyOnStart = settings.EmailEnableNotyfyOnFinish = true;
				settings.EmailToSendOnStart = settings.EmailToSendOnFinish = Recipients;
				// the notices go without the client's log: its copy, <temp>/SharedCore-<task id>.log, deleted once
				// sent, has the same name in every test process on this machine, as each numbers its tasks from 1
				settings.EmailAttachFailedLogs = false;
				InvApplication.UserSettings = settings;
				try
				{
					using (Form form = new Form { Width = 800, Height = 200 })
					{
						form.Show();
						TaskScheduler.Current.Start(DateTime.Now);
						body(form, outbox);
					}
				}
				finally
				{
					// ToArray copies the list first, because RemoveTask changes the collection
					// being walked.
					foreach (MigrationTaskManager added in MigrationManager.Current.BatchTaskManagers.Skip(held).ToArray())
					{
						// Each task is stopped before it is removed, so a task still waiting or
						// running ends first.
						added.Stop();
						MigrationManager.Current.RemoveTask(added);
					}
					// The notices are turned off, not restored, so no later test sends any.
					settings.EmailEnableNotyfyOnStart = settings.EmailEnableNotyfyOnFinish = false;
					settings.EmailUseAdvancedReportMessageFormat = advanced;
					settings.EmailAttachFailedLogs = attachLogs;
					settings.LimitRunningTasks = limit;
					settings.MaxRunningTasks = maxTasks;
					InvApplication.ProductActivator = null;
					InvApplication.UserSettings = null;
				}
			});
		}

		/// <summary>Adds a batch task as a finished new-task wizard does, saved, with its row.</summary>
		private static BatchMigrationTaskControl AddTask(Form form, MigrationTask task)
		{
			BatchMigrationTaskControl row = new BatchMigrationTaskControl { Dock = DockStyle.Top };
			row.Initialize();
			row.TaskManager = MigrationManager.Current.AddTask(task, true);
			form.Controls.Add(row);
			return row;
		}

		private static void WaitFor(Func<bool> condition)
		{
			// The wait lasts at most 30 seconds, and the final check asserts, so a timeout fails
			// the test instead of hanging it.
			DateTime until = DateTime.Now.AddSeconds(30);
			while (DateTime.Now < until && !condition())
				Application.DoEvents();
			Assert.True(condition());
		}

		/// <summary>
		/// Whether the client's MAPI helper is still sending: its worker sends the queued notices through one session,
		/// which writes into the outbox that VALMEZO_MAPI_OUTBOX named when it logged on, and it ends half a second
		/// after the last one. While it runs, a notice queued goes to that outbox, and the file of the last one may
		/// still be being written. So a wait counts the notices first and then finds the helper ended.
		/// </summary>
		private static bool Sending()
		{
			// The private field is read by reflection. If it is renamed, GetField returns null and
			// this throws.
			FieldInfo worker = typeof(MapiHelper).GetField("backgroundWorker", BindingFlags.NonPublic | BindingFlags.Instance);
			return ((BackgroundWorker)worker.GetValue(MapiHelper.Instance())).IsBusy;
		}

		private static string[] Mails(string outbox)
		{
			// An outbox folder that does not exist yet means no notice was sent, so this gives an
			// empty array.
			return Directory.Exists(outbox) ? Directory.GetFiles(outbox, "*.eml").Select(File.ReadAllText).ToArray() : new string[0];
		}

		[Fact]
		public void AScheduledTaskRunsUntilTheLicenceRefusesItAndItsFinishNoticeIsTheHtmlReportOfItsXml()
		{
			WithScheduler((form, outbox) =>
			{
				UserSettings.Current.EmailUseAdvancedReportMessageFormat = true;
				MigrationTask task = NewScheduledTask();
				BatchMigrationTaskControl row = AddTask(form, task);
				// The count comes before Sending, so a notice whose file is still being written is
				// not taken as done.
				WaitFor(() => task.Status == MigrationTaskStatus.Failed && Mails(outbox).Length == 2 && !Sending());

				// the Conversion Monitor of the task's row: its rows and the refusal in its log
				string[] rows = null;
				string log = null;
				// This step is set before the click below shows the monitor. It returns false
				// until the monitor is found.
				Ui.Play(() =>
				{
					Form monitor = Ui.Find("MigrationMonitorForm");
					if (monitor == null)
						return false;
					// Cells[1] holds the step's name.
					rows = Ui.Child<DataGridView>(monitor, "migrationMonitorGridControl").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
					log = Ui.Child<Control>(monitor, "textLog").Text;
					return Ui.Click(Ui.Child<Button>(monitor, "buttonClose"));
				});
				Ui.Child<Button>(row, "taskButtonMonitor").PerformClick();
				Assert.Equal(new[] { "Preparing capture", "Capturing disks", "Applying changes", "Resizing volumes", "Waiting for the client" }, rows);
				Assert.Contains("serial number not found", log);

				string started = Mails(outbox).Single(m => m.Contains("Subject: Valmezo: conversion started"));
				Assert.Contains("To: ops@example.com, lead@example.com", started);
				Assert.Contains("Source: LOCALHOST (D:)", started);

				// the finish notice's body is the report: the task's XML in Saves made HTML by invreport.xsl
				string finished = Mails(outbox).Single(m => m.Contains("Subject: Valmezo: conversion finished"));
				Assert.Contains("To: ops@example.com, lead@example.com", finished);
				// The text after the first "base64" header and its blank line is the body.
				// Convert.FromBase64String skips the CR and LF inside it.
				string html = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Match(finished, @"base64\r?\n\r?\n([A-Za-z0-9+/=\r\n]+)").Groups[1].Value));
				// The report's file name is the task's save file name with "hmb" replaced by
				// "xml".
				XElement report = XDocument.Load(Path.Combine(InvApplication.LocalApplicationDataPath, "Saves", row.TaskManager.SaveFileName.Replace("hmb", "xml"))).Root;
				XElement target = report.Element("job").Element("detail").Element("target");
				XElement copyright = report.Element("copyright");
				Assert.Equal("Failed", (string)report.Element("job").Element("status"));
				Assert.Contains("<h2>vConverter: Conversion report</h2>", html);
				Assert.Contains("LOCALHOST (WMI Failed)", html);
				Assert.Contains("D:: 10.00GB, NTFS", html);
				// The target's disk text is read from the XML, so this assert does not fix it.
				Assert.Contains("127.0.0.1: srv01<br />" + (string)target.Element("disks").Element("disk"), html);
				Assert.Contains("<td style=\"color:red\">Failed</td>", html);
				Assert.Contains("<br />The licence service reported: serial number not found.", html);
				// Product, version and site are joined by single spaces, all read from the XML.
				Assert.Contains(string.Join(" ", (string)copyright.Attribute("product"), (string)copyright.Attribute("version"), (string)copyright.Attribute("site")), html);
			});
		}

		[Fact]
		public void AStartedTaskThatWaitsForItsTurnIsStoppedFromItsRow()
		{
			WithScheduler((form, outbox) =>
			{
				// a limit that leaves no turn free (here a task that runs ends at once, at the licence check-out, so
				// none holds a turn for long)
				UserSettings.Current.LimitRunningTasks = true;
				// With the limit on and a maximum of 0, no turn is ever free, so the started task
				// stays Paused.
				UserSettings.Current.MaxRunningTasks = 0;
				MigrationTask task = NewScheduledTask();
				BatchMigrationTaskControl row = AddTask(form, task);
				WaitFor(() => task.Status == MigrationTaskStatus.Paused);
				InvTaskButton button = Ui.Child<InvTaskButton>(row, "taskButtonStart");
				// A task waiting for its turn shows Stop on its start button.
				Assert.Equal(InvTaskButtonType.Stop, button.ButtonType);

				button.PerformClick();
				// A single notice is expected: the finish notice, checked below. No start notice
				// is sent for a task that never left waiting.
				WaitFor(() => task.Status == MigrationTaskStatus.Stopped && Mails(outbox).Length == 1 && !Sending());
				Assert.Equal(InvTaskButtonType.Start, button.ButtonType);
				Assert.True(button.Enabled);
				// The first logged error is the cancellation.
				var errors = row.TaskManager.MigrationLog.ItemsEnumerator;
				Assert.True(errors.MoveNext());
				Assert.Equal("The migration was cancelled.", errors.Current.Exception.Message);
				Assert.Contains("Subject: Valmezo: conversion finished", Mails(outbox).Single());
			});
		}
	}
}

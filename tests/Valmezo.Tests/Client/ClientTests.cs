/*
 * Drives the client's own forms and controls in the test process through the Ui helper. Each test
 * runs its body under Ui.Run, queues the answers to dialogs with Ui.Play before the call that
 * opens them, and then asserts on what was shown and on the state left behind. The activator,
 * settings object and main form that a test puts into shared statics are cleared afterwards,
 * several in finally blocks, so later tests of the "Gui" collection do not see them. The
 * batch-task tests save tasks through MigrationManager.Current and read them back through a second
 * manager, built through its non-public constructor, as a restarted client would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Gui.Main.Preferences;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Infragistics.Win.UltraWinGrid;
using Valmezo.Tests.Gui;
using Xunit;

namespace Valmezo.Tests.Client
{
	/// <summary>
	/// The client (vcclient) as its program joins it, under an X display: the licence gate at start-up, the main
	/// window behind it (its task buttons, new-task wizard and network tree), saved batch tasks, the setup folders
	/// grid of the preferences and the uninstall list of the advanced task properties.
	/// </summary>
	[Collection("Gui")]
	public class ClientTests
	{
		[Fact]
		public void TheLicenceGateShowsTheRefusalAndExitLeavesNoMainWindow()
		{
			Ui.Run(() =>
			{
				// CheckActivation is non-public and static on the client's Program class, so it is
				// reached by reflection through the assembly that holds ValmezoActivator.
				MethodInfo checkActivation = typeof(ValmezoActivator).Assembly.GetType("Dravelin.Valmezo.Client.Program")
					.GetMethod("CheckActivation", BindingFlags.NonPublic | BindingFlags.Static);
				string shown = null;
				// The step is queued before Invoke because the gate dialog is answered while
				// CheckActivation is still running. The lambda reports false until
				// TrialPeriodExpiredDialog is open.
				Ui.Play(() =>
				{
					Form dialog = Ui.Find("TrialPeriodExpiredDialog");
					if (dialog == null)
						return false;
					shown = Ui.Child<Control>(dialog, "textRichTextBox").Text;
					return Ui.Click(Ui.Child<Button>(dialog, "exitButton"));
				});
				bool started = (bool)checkActivation.Invoke(null, null);
				// The activator that CheckActivation left in InvApplication is taken and cleared
				// before the asserts, so a failing assert still leaves no activator for later
				// tests.
				ProductActivator activator = InvApplication.ProductActivator;
				InvApplication.ProductActivator = null;
				Assert.False(started);
				Assert.Contains("serial number not found", shown);
				Assert.IsType<ValmezoActivator>(activator);
				// A refusal must end start-up before any MainForm is created.
				Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.GetType().Name == "MainForm");
			});
		}

		[Fact]
		public void TheMainWindowOpensBehindTheGateItsToolbarAddsAndCancelsANewTaskAndItsTreeShowsAPeHost()
		{
			Ui.Run(() =>
			{
				// MainForm is built with an activator and the current settings already in
				// InvApplication; the finally below clears both.
				InvApplication.ProductActivator = new ValmezoActivator();
				UserSettings.Current.ShowTips = false;
				InvApplication.UserSettings = UserSettings.Current;
				try
				{
					using (MainForm form = new MainForm(false, DateTime.Now))
					{
						// Set so that client code reaching the main window through
						// Program.mainForm finds this form; it is reset to null in the finally.
						Dravelin.Valmezo.Client.Program.mainForm = form;
						form.Show();
						ToolStrip toolbar = form.Controls.Find("Toolbar", true).OfType<ToolStrip>().Single();
						Func<string, ToolStripItem> tool = name => toolbar.Items.Cast<ToolStripItem>().Single(i => i.Name == name);
						Func<int> tasks = () => form.Controls.Find("panelTasks", true).Single().Controls.Count;
						// The task count is the number of controls in panelTasks. It is taken
						// before clicking because tasks saved by other tests may already be
						// listed, so the asserts compare against saved rather than against zero.
						int saved = tasks();

						tool("New task").PerformClick();
						Assert.Equal(saved + 1, tasks());
						Assert.True(tool("Cancel task").Enabled);
						Assert.False(tool("New task").Enabled);
						string asked = null;
						// The cancel question is answered Yes. Its text is captured here and
						// checked after the click that asks it.
						Ui.Play(() => (asked = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.Yes));
						tool("Cancel task").PerformClick();
						Assert.Equal("Do you want to cancel the task?", asked);
						Assert.Equal(saved, tasks());
						Assert.True(tool("New task").Enabled);

						// the new-task wizard walks from its welcome to the source step, and Cancel (after its question) adds no task
						List<string> steps = new List<string>();
						// Records the type name of the wizard's current step, which is the first
						// control in its panelStep. It always returns true so that the && chains
						// below go on to their click.
						Func<Form, bool> step = wizard =>
						{
							steps.Add(Ui.Child<Control>(wizard, "panelStep").Controls[0].GetType().Name);
							return true;
						};
						// Three steps handled in turn: record the welcome step and press Next,
						// record the source step and press Cancel, then answer the cancel question
						// Yes.
						Ui.Play(
							() => Ui.Find("WizardForm") != null && step(Ui.Find("WizardForm")) && Ui.Click(Ui.Child<Button>(Ui.Find("WizardForm"), "buttonNext")),
							() => step(Ui.Find("WizardForm")) && Ui.Click(Ui.Child<Button>(Ui.Find("WizardForm"), "buttonCancel")),
							() => Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.Yes));
						tool("ToolWizard").PerformClick();
						Assert.Equal(new[] { "WelcomeControl", "SourceServerControl" }, steps);
						Assert.Equal(saved, tasks());

						// a Windows PE host announces itself to the network browser's tree
						using (UdpClient udp = new UdpClient())
						{
							byte[] message = Encoding.ASCII.GetBytes("dravelinMonitor:MINWINPC:4C4C4544");
							udp.Send(message, message.Length, new IPEndPoint(IPAddress.Loopback, 26966));
						}
						TreeView tree = form.Controls.Find("treeNetworkBrowser", true).OfType<TreeView>().First();
						// Polls for up to 20 seconds while pumping messages with DoEvents so the
						// form can process the announcement. On a timeout, the Single in the
						// assert below is what fails.
						DateTime until = DateTime.Now.AddSeconds(20);
						while (DateTime.Now < until && !tree.Nodes.Cast<TreeNode>().Any(n => n.Nodes.Count > 0))
							Application.DoEvents();
						Assert.Equal("127.0.0.1", tree.Nodes.Cast<TreeNode>().Single(n => n.Nodes.Count > 0).Nodes[0].Text);

						// the scan of a network that has no domains ends, and Refresh is enabled again
						Control refresh = form.Controls.Find("networkTreeControl", true).Single().Controls.Find("buttonRefresh", true).Single();
						// The same 20-second polling, this time waiting for the network scan to
						// finish and re-enable Refresh.
						until = DateTime.Now.AddSeconds(20);
						while (DateTime.Now < until && !refresh.Enabled)
							Application.DoEvents();
						Assert.True(refresh.Enabled);
						form.Close();
					}
				}
				finally
				{
					Dravelin.Valmezo.Client.Program.mainForm = null;
					InvApplication.ProductActivator = null;
					InvApplication.UserSettings = null;
				}
			});
		}

		[Fact]
		public void TheSetupFoldersGridShowsItsFoldersAndSavesTheCellTheUserEditsToAFolderThatIsThere()
		{
			// All three folders are created before Ui.Run. w2k3-sp2 exists so that the second edit
			// is accepted; the "missing" path below is never created.
			string xp = Directory.CreateDirectory(Path.Combine(TestApplication.Root, "xp")).FullName;
			string w2k3 = Directory.CreateDirectory(Path.Combine(TestApplication.Root, "w2k3")).FullName;
			string w2k3Sp2 = Directory.CreateDirectory(Path.Combine(TestApplication.Root, "w2k3-sp2")).FullName;
			Ui.Run(() =>
			{
				// Replaces the setup folder list with two entries, expected as grid rows 0 and 1
				// in the order added.
				UserSettings.Current.SetupFolders = new SetupFoldersList();
				UserSettings.Current.SetupFolders.Add(new SetupFolder { OperatingSystem = OsVersion.WinXP, Architecture = OsArchitecture.x32, ServicePack = 3, Name = xp });
				UserSettings.Current.SetupFolders.Add(new SetupFolder { OperatingSystem = OsVersion.Win2K3, Architecture = OsArchitecture.x64, ServicePack = 2, Name = w2k3 });
				using (Form form = new Form { Width = 600, Height = 300 })
				{
					SetupFoldersGridControl grid = new SetupFoldersGridControl { Dock = DockStyle.Fill };
					form.Controls.Add(grid);
					form.Show();
					grid.Initialize();
					grid.LoadSetupFolders();
					int selected = 0, updating = 0, updated = 0;
					grid.AfterSelectChange += delegate { selected++; };
					grid.BeforeCellUpdate += delegate { updating++; };
					grid.AfterCellUpdate += delegate { updated++; };

					// The grid is handled as a DataGridView, where column 3 holds the folder path.
					DataGridView view = grid;
					Assert.Equal(2, view.Rows.Count);
					Assert.Equal(w2k3, view.Rows[1].Cells[3].Value);
					view.CurrentCell = view.Rows[1].Cells[3];
					string refused = null;
					// Dismisses with OK the refusal that the missing folder brings; its text must
					// name the missing path.
					Ui.Play(() => (refused = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.OK));
					// the folder that the cell's button hands back, as the user chose it
					foreach (string folder in new[] { Path.Combine(TestApplication.Root, "missing"), w2k3Sp2 })
						grid.Rows[1].Cells["KeySetupFolder"].Value = folder;
					grid.SaveSetupFolders();

					Assert.Contains("missing", refused);
					Assert.True(selected > 0);
					// Both edits raise BeforeCellUpdate, but only the existing folder reaches
					// AfterCellUpdate. The saved list therefore keeps xp and takes w2k3-sp2 in
					// place of w2k3.
					Assert.Equal(2, updating);
					Assert.Equal(1, updated);
					Assert.Equal(new[] { xp, w2k3Sp2 }, UserSettings.Current.SetupFolders.Cast<SetupFolder>().Select(f => f.Name));
				}
			});
		}

		[Fact]
		public void BatchTasksAreSavedAndLoadedBackAndATaskTheLicenceRefusesIsListedNotLoaded()
		{
			Ui.Run(() =>
			{
				InvApplication.ProductActivator = new ValmezoActivator();
				// The two batch tasks differ only in target type. The licence is expected to
				// refuse the ESX task when it is loaded back.
				MigrationTask toFolder = new MigrationTask(MigrationMode.Batch) { TargetType = MigrationTask.TargetTypeCodes.NetworkSharedFolder };
				MigrationTask toEsx = new MigrationTask(MigrationMode.Batch) { TargetType = MigrationTask.TargetTypeCodes.ESXServer };
				// Both tasks are added to the current manager with saving on, so the restarted
				// manager finds them among the saves.
				MigrationTaskManager[] added = { MigrationManager.Current.AddTask(toFolder, true), MigrationManager.Current.AddTask(toEsx, true) };

				// the client started again
				MigrationManager restarted = (MigrationManager)Activator.CreateInstance(typeof(MigrationManager), true);
				// Collects column 1 of the not-loaded grid, which the test expects to hold the
				// refused task's TargetLabel.
				string[] notLoaded = null;
				Ui.Play(() =>
				{
					Form form = Ui.Find("NotLoadedTasksForm");
					if (form == null)
						return false;
					notLoaded = Ui.Child<DataGridView>(form, "gridTasks").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
					return Ui.Click(Ui.Child<Button>(form, "buttonOK"));
				});
				try
				{
					// The finally clears the activator and removes the added tasks from the
					// current manager, even when LoadTasks throws.
					restarted.LoadTasks();
				}
				finally
				{
					InvApplication.ProductActivator = null;
					// no saved tasks for the main window of a later test to find
					foreach (MigrationTaskManager taskManager in added)
						MigrationManager.Current.RemoveTask(taskManager);
				}

				// Only the shared-folder task is loaded back; the ESX task appears only in the
				// not-loaded list.
				Assert.Equal(MigrationTask.TargetTypeCodes.NetworkSharedFolder, Assert.Single(restarted.TaskManagers).Task.TargetType);
				Assert.Equal(new[] { toEsx.TargetLabel }, notLoaded);
			});
		}

		[Fact]
		public void ASaveFileThatCannotBeReadIsDeletedAndTheBatchTaskSavedAfterItIsLoadedBack()
		{
			Ui.Run(() =>
			{
				InvApplication.ProductActivator = new ValmezoActivator();
				MigrationTaskManager added = MigrationManager.Current.AddTask(new MigrationTask(MigrationMode.Batch) { TargetType = MigrationTask.TargetTypeCodes.NetworkSharedFolder }, true);
				// A file with a save's name and extension is written into Saves but cannot be read
				// as a task.
				string unreadable = Path.Combine(InvApplication.LocalApplicationDataPath, "Saves", "00000000b.hmb");
				File.WriteAllText(unreadable, "not a saved task");

				// the client started again
				MigrationManager restarted = (MigrationManager)Activator.CreateInstance(typeof(MigrationManager), true);
				try
				{
					// LoadTasks throws HmbException because of the unreadable file. The asserts
					// below show it still deletes that file and loads the readable batch task.
					Assert.Throws<Dravelin.Valmezo.Client.Common.Exceptions.HmbException>(() => restarted.LoadTasks());
				}
				finally
				{
					InvApplication.ProductActivator = null;
					MigrationManager.Current.RemoveTask(added);
				}

				Assert.False(File.Exists(unreadable));
				Assert.Equal(added.Task.Id, Assert.Single(restarted.BatchTaskManagers).Task.Id);
			});
		}

		[Fact]
		public void TheUninstallListShowsTheSourcesProgramsAndMarksTheCheckedOnes()
		{
			Ui.Run(() =>
			{
				// Two installed products, only the first with an EstimatedSize. The list shows
				// them in the order they were added.
				InvComputer computer = new InvComputer("localhost");
				computer.InstalledProducts.Add(new InstalledProduct("Editor 7") { EstimatedSize = 20480 });
				computer.InstalledProducts.Add(new InstalledProduct("Old Tool"));
				using (UninstallForm form = new UninstallForm(computer))
				{
					form.Show();
					ListView list = form.Controls.Find("invListView1", true).OfType<ListView>().Single();
					Assert.Equal(new[] { "Editor 7", "Old Tool" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
					// Checking only the second item and pressing OK marks that product alone as
					// PendingUninstall.
					list.Items[1].Checked = true;
					Ui.Child<Button>(form, "invOkBtn").PerformClick();
					Assert.Equal(new[] { false, true }, computer.InstalledProducts.Cast<InstalledProduct>().Select(p => p.PendingUninstall));
				}
			});
		}
	}
}

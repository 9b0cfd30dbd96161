using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Main.Preferences;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Infragistics.Win.UltraWinTabControl;
using Valmezo.Tests.Gui;
using Xunit;

namespace Valmezo.Tests.Client
{
	/// <summary>
	/// The client's ESX and XenServer hosts, as its forms reach them: the datastore browsers of a task's target
	/// (the ESX SDK of the VimApi stand-in, the XenAPI stand-in, the agent over SFTP on the test host) and the
	/// XenServer page of the preferences (apply, test, save).
	/// </summary>
	[Collection("Gui")]
	public class ServersTests
	{
		/// <summary>
		/// The password comes from VALMEZO_XEN_PASSWORD when it is set, otherwise from the test
		/// host's password.
		/// </summary>
		private static readonly string XenPassword = Environment.GetEnvironmentVariable("VALMEZO_XEN_PASSWORD") ?? TestHost.Password;
		/// <summary>
		/// Control.OnClick is protected, so it is taken once by reflection.
		/// </summary>
		private static readonly MethodInfo OnClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);

		/// <summary>
		/// The ESX browser reads the program's own images from the entry assembly, which the test host has not: a
		/// program with the client's default namespace (and no images) is run once, as vcclient.exe is, to be it.
		/// </summary>
		private static void EnterProgram()
		{
			// Once ExecuteAssembly below has run, the domain has this program as its entry
			// assembly, so later calls return here.
			if (Assembly.GetEntryAssembly() != null)
				return;
			AssemblyName name = new AssemblyName("vcclient-entry");
			// The assembly is written to TestApplication.Root, and CreateDirectory makes that
			// folder when it is missing.
			AssemblyBuilder program = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, Directory.CreateDirectory(TestApplication.Root).FullName);
			program.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyDefaultNamespaceAttribute).GetConstructor(new[] { typeof(string) }), new object[] { "Dravelin.Valmezo.Client" }));
			TypeBuilder type = program.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Program");
			MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
			// Main is marked STAThread, as a Windows Forms program's Main is.
			main.SetCustomAttribute(new CustomAttributeBuilder(typeof(STAThreadAttribute).GetConstructor(Type.EmptyTypes), new object[0]));
			// Main only returns.
			main.GetILGenerator().Emit(OpCodes.Ret);
			type.CreateType();
			program.SetEntryPoint(main);
			program.Save(name.Name + ".exe");
			AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(TestApplication.Root, name.Name + ".exe"));
		}

		/// <summary>A server whose agent is the test host's SFTP (its per-server port and account).</summary>
		private static T Server<T>(T server) where T : ServerInfo
		{
			server.Address = TestHost.Address;
			// ServerInfo takes the port as a string.
			server.Port = TestHost.Port.ToString();
			server.AgentLogin = TestHost.User;
			server.AgentPassword = TestHost.Password;
			return server;
		}

		[Fact]
		public void TheEsxBrowserGivesTheTaskADatastoreAndItsRdmAndTheXenBrowserListsTheStorageThatTakesDisks()
		{
			Ui.Run(() =>
			{
				EnterProgram();
				// The password comes from VALMEZO_ESX_PASSWORD when it is set, otherwise "vmware".
				ServerInfo esx = Server(new ServerInfo { EsxRootPassword = Environment.GetEnvironmentVariable("VALMEZO_ESX_PASSWORD") ?? "vmware" });
				MigrationTask task = new MigrationTask(MigrationMode.Batch) { TargetType = MigrationTask.TargetTypeCodes.ESXServer };
				string[] datastores = null;
				string rdm = null;
				Ui.Play(() =>
				{
					Form browser = Ui.Find("OpenEsxFolderForm");
					if (browser == null)
						return false;
					ListView list = Ui.Child<ListView>(browser, "listViewFiles");
					datastores = list.Items.Cast<ListViewItem>().Select(i => (string)i.Tag).ToArray();
					// Single throws unless exactly one item is tagged "nfs1".
					list.Items.Cast<ListViewItem>().Single(i => (string)i.Tag == "nfs1").Selected = true;
					Ui.Child<CheckBox>(browser, "checkBoxUseRDM").Checked = true;
					rdm = Ui.Child<Control>(browser, "comboBoxRDMDeviceList").Text;
					return Ui.Click(Ui.Child<Button>(browser, "buttonOk"));
				});
				using (OpenEsxFolderForm selector = new OpenEsxFolderForm(esx, task))
				{
					Assert.Equal(DialogResult.OK, selector.ShowDialog());
					selector.GetData(task);
					Assert.Equal("/vmfs/volumes/nfs1", selector.FileName);
				}
				// The listing order is not fixed, so the names are sorted.
				Assert.Equal(new[] { "datastore1", "nfs1" }, datastores.OrderBy(d => d));
				Assert.Equal("vmhba1:0:1 [20 GB]", rdm);
				Assert.Equal("/vmfs/devices/disks/vmhba1:0:1:0", task.RdmName);
				// 20 GiB in bytes, matching the "[20 GB]" in the device list.
				Assert.Equal(20L << 30, task.RdmSize);
				Assert.True(task.RdmTypePhysical);

				// the SDK refuses the root password: the browser says that it cannot list the datastores
				esx.EsxRootPassword = "wrong";
				// The constructor lists the datastores, so a refused password throws before any
				// dialog shows.
				InvException refused = Assert.Throws<InvException>(() => new OpenEsxFolderForm(esx, task));
				Assert.Equal("The datastores of the ESX server could not be listed.", refused.Message);

				XenServerInfo xen = Server(new XenServerInfo { EsxRootPassword = XenPassword });
				Ui.Play(() =>
				{
					Form browser = Ui.Find("OpenXenFolderForm");
					if (browser == null)
						return false;
					datastores = Ui.Child<ListView>(browser, "listViewFiles").Items.Cast<ListViewItem>().Select(i => (string)i.Tag).ToArray();
					return Ui.Press(browser, DialogResult.Cancel);
				});
				using (OpenXenFolderForm selector = new OpenXenFolderForm(xen, task))
					selector.ShowDialog();
				Assert.Equal(new[] { "Local storage" }, datastores);

				// XenAPI refuses the root password: the browser says that it cannot list the storage
				xen.EsxRootPassword = "wrong";
				// As with ESX, the listing happens in the constructor.
				refused = Assert.Throws<InvException>(() => new OpenXenFolderForm(xen, task));
				Assert.Equal("The storage repositories of the XenServer could not be listed.", refused.Message);
			});
		}

		/// <summary>
		/// Clicks a button of the preferences' XenServer page. The refusing licence takes that page off the tab
		/// control, so the button cannot be selected and its click is raised as the button raises it.
		/// </summary>
		private static bool Click(Form form, Control page, string button)
		{
			Control control = Ui.Child<Button>(page, button);
			// The click is posted, so the step returns before a handler that opens a dialog runs.
			form.BeginInvoke((Action)(() => OnClick.Invoke(control, new object[] { EventArgs.Empty })));
			return true;
		}

		[Fact]
		public void AXenServerThatTheApplyReachesIsRegisteredTestedAndSavedAndOneWhoseRootPasswordXenRefusesIsNot()
		{
			Ui.Run(() =>
			{
				InvApplication.ProductActivator = new ValmezoActivator();
				UserSettings.Current.ShowTips = false;
				InvApplication.UserSettings = UserSettings.Current;
				string applied = null, warning = null, tested = null;
				int registered = -1;
				Form form = null;
				Control page = null;
				Func<string, Control> field = name => Ui.Child<Control>(page, name);
				// This fills both password boxes. The chained assignment's value is compared to
				// null to keep the chain going.
				Func<string, bool> password = text => (field("textBoxRootXenPass").Text = field("textBoxRootXenPassRep").Text = text) != null;
				// the assistant's status once its checks have ended, and its Close
				Func<bool> apply = () =>
				{
					Form assistant = Ui.Find("HmbXenApply");
					// The status stays "" while no assistant is open, so the step returns false
					// until a status shows.
					applied = assistant == null ? "" : Ui.Child<Control>(assistant, "textBoxStatusMsg").Text;
					return applied != "" && Ui.Click(Ui.Child<Button>(assistant, "buttonCancel"));
				};
				Ui.Play(
					() =>
					{
						form = Ui.Find("PreferencesForm");
						if (form == null)
							return false;
						// The XenServer page is found by name among the UltraTabControl's tabs.
						page = Ui.Child<UltraTabControl>(form, "tabControl").Tabs.Cast<UltraTab>().Single(t => t.TabPage.Name == "tabPageXenServers").TabPage;
						return Click(form, page, "buttonAddXenServer");
					},
					() => (field("textboxXenServerName").Text = TestHost.Address) != null && Click(form, page, "buttonXenAdvOptions"),
					() =>
					{
						Form options = Ui.Find("HmbAdvEsxOptions");
						if (options == null)
							return false;
						Ui.Child<InvNumericBox>(options, "textBoxFTPort").Value = TestHost.Port;
						Ui.Child<InvNumericBox>(options, "textBoxSSHPort").Value = TestHost.Port;
						Ui.Child<Control>(options, "textBoxFTLogin").Text = TestHost.User;
						Ui.Child<Control>(options, "textBoxFTPassword").Text = TestHost.Password;
						return Ui.Press(options, DialogResult.OK);
					},
					// XenAPI refuses the root password: the assistant warns and the server is not registered
					() => Ui.Find("HmbAdvEsxOptions") == null && password("wrong") && Click(form, page, "buttonInstallXenServer"),
					// the warning holds the assistant's checks; when none comes, they end with a status that says why
					() =>
					{
						Form box = Ui.Find("InvMessageBoxForm"), assistant = Ui.Find("HmbXenApply");
						warning = box != null ? Ui.Text(box) : assistant == null ? null : Ui.Child<Control>(assistant, "textBoxStatusMsg").Text;
						// A message box is pressed; without one, the step ends once the status
						// text says why.
						return box != null ? Ui.Press(box, DialogResult.OK) : !string.IsNullOrEmpty(warning);
					},
					apply,
					() => Ui.Find("HmbXenApply") == null && (registered = Ui.Child<DataGridView>(page, "serversListGridControlXen").Rows.Count) >= 0
						&& password(XenPassword) && Click(form, page, "buttonInstallXenServer"),
					apply,
					() => Ui.Find("HmbXenApply") == null && Click(form, page, "buttonXenTestConnection"),
					() =>
					{
						Form test = Ui.Find("CheckConnectionForm");
						string output = test == null ? "" : Ui.Child<Control>(test, "textBoxOutput").Text;
						// its two questions and their two answers
						if (output.Split('\n').Length < 5)
							return false;
						// Five lines cover the two questions and their two answers.
						tested = output;
						return Ui.Click(Ui.Child<Button>(test, "buttonClose"));
					},
					() => Ui.Find("CheckConnectionForm") == null && Ui.Click(Ui.Child<Button>(form, "buttonOK")));
				try
				{
					using (PreferencesForm preferences = new PreferencesForm())
					{
						preferences.Initialize();
						Assert.Equal(DialogResult.OK, preferences.ShowDialog());
					}
				}
				finally
				{
					InvApplication.ProductActivator = null;
					InvApplication.UserSettings = null;
					// The server storage is reset along with the activator and settings, also when
					// the dialog fails.
					ServerStorageManager.ServerStorage = null;
				}

				Assert.Equal("No XenServer is configured. Please add one in Preferences.", warning);
				// The server whose password was refused was not added to the grid.
				Assert.Equal(0, registered);
				Assert.Equal("The server settings were applied successfully.", applied);
				Assert.Contains("Connecting to the agent OK", tested);
				Assert.Contains("Connecting to the SDK OK", tested);
				string file = Path.Combine(InvApplication.LocalApplicationDataPath, "Settings", "servers.hmb");
				ServerStorage saved = new ServerStorage(file);
				saved.Load();
				// The file is deleted once read, so later tests start with no servers saved.
				File.Delete(file);
				XenServerInfo server = Assert.IsType<XenServerInfo>(Assert.Single(saved.Servers));
				Assert.Equal(new[] { TestHost.Address, TestHost.Port.ToString(), TestHost.User, XenPassword },
					new[] { server.Address, server.Port, server.AgentLogin, server.EsxRootPassword });
			});
		}
	}
}

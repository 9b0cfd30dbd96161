/*
 * Drives the client's property dialogs with scripted steps queued by Ui.Play, then opens the
 * dialog modally the way the client does and checks what reached the task or the saved files. Each
 * step finds a window by its form name, fills named controls and closes it with a click or a
 * press, returning false while its window is not yet there. Show and Set return true so they can
 * sit inside the steps' && chains. The preferences test installs the product activator and the
 * current user settings first, and undoes those and the saved settings and profiles in its finally
 * block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Main.Migration;
using Dravelin.Valmezo.Client.Gui.Main.Preferences;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Valmezo.Tests.Gui;
using Xunit;

namespace Valmezo.Tests.Client
{
	/// <summary>
	/// The client's property dialogs: the virtual machine settings of a batch task (its advanced properties, the VM
	/// settings and the IP settings of a network adapter) and, behind the licence gate, the preferences (settings, a
	/// user profile and a task profile), each reaching what it edits.
	/// </summary>
	[Collection("Gui")]
	public class PropertiesTests
	{
		/// <summary>Shows the tab pages that hold <paramref name="control"/>, as the user picks a tab before its buttons.</summary>
		private static bool Show(Control control)
		{
			// Walks up from the control through every parent and selects each TabPage in its
			// TabControl, so a control inside nested tabs becomes visible on every level; a
			// TabPage's Parent is cast to TabControl.
			for (Control parent = control; parent != null; parent = parent.Parent)
				if (parent is TabPage)
					((TabControl)parent.Parent).SelectedTab = (TabPage)parent;
			// Always true, so the call chains with && like the clicks and presses.
			return true;
		}

		/// <summary>
		/// Writes Text through the plain Control type, so text boxes and numeric boxes
		/// (numericMaxTasks takes "3") are filled the same way.
		/// </summary>
		private static bool Set(Form form, string name, string text)
		{
			Ui.Child<Control>(form, name).Text = text;
			return true;
		}

		[Fact]
		public void ABatchTasksVmSettingsReachTheTaskAndTheIpSettingsRefuseAnAddressThatIsNotIpv4()
		{
			Ui.Run(() =>
			{
				MigrationTask task = new MigrationTask(MigrationMode.Batch);
				task.X2VMigrationOptions.VmType = VmType.Vmdk;
				// Kept outside the steps so a later step can reuse a form found earlier, as the IP
				// form is pressed again after its refusal.
				Form advanced = null, vm = null, ip = null;
				string refused = null;
				Ui.Play(
					() => (advanced = Ui.Find("AdvancedPropertiesForm")) != null && Show(Ui.Child<CheckBox>(advanced, "checkCreateVmDescriptor"))
						&& (Ui.Child<CheckBox>(advanced, "checkCreateVmDescriptor").Checked = true) && Ui.Click(Ui.Child<Button>(advanced, "buttonEditVmSettings")),
					() => (vm = Ui.Find("VirtualMachinePropertiesForm")) != null && Set(vm, "textRamCount", "1024") && Set(vm, "textNotes", "web server")
						&& (Ui.Child<InvComboBox>(vm, "comboCpuCount").Value = 2) != null
						&& (Ui.Child<CheckBox>(vm, "checkCreateNet").Checked = true) && (Ui.Child<CheckBox>(vm, "checkConnectNic").Checked = true)
						&& Show(Ui.Child<Button>(vm, "buttonIP")) && Ui.Click(Ui.Child<Button>(vm, "buttonIP")),
					() => (ip = Ui.Find("IpSettingsForm")) != null && !(Ui.Child<CheckBox>(ip, "checkUseDhcp").Checked = false)
						&& Set(ip, "textIpAddress", "::1") && Set(ip, "textSubnetMask", "255.0.0.0") && Ui.Press(ip, DialogResult.OK),
					() => (refused = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.OK),
					() => Ui.Find("InvMessageBoxForm") == null && Set(ip, "textIpAddress", "127.0.0.1") && Ui.Press(ip, DialogResult.OK),
					() => Ui.Find("IpSettingsForm") == null && Ui.Press(vm, DialogResult.OK),
					() => Ui.Find("VirtualMachinePropertiesForm") == null && Ui.Click(Ui.Child<Button>(advanced, "buttonOK")));
				// as the "Advanced..." button of the task's editor opens it
				AdvancedPropertiesForm form = new AdvancedPropertiesForm();
				form.Initialize();
				form.SetData(task, new DisksGridControl());
				form.Active = true;
				// GetData copies the dialog into the task only on OK, so the asserts below need
				// the last step's buttonOK to have ended the dialog with OK.
				if (form.ShowDialog() == DialogResult.OK)
					form.GetData();

				// The refusal names the rejected address.
				Assert.Contains("::1", refused);
				Assert.True(task.CreateVm);
				Assert.Equal(1024, task.VmOptions.RamCount);
				Assert.Equal(2, task.VmOptions.CpuCount);
				Assert.Equal("web server", task.VmOptions.Notes);
				// The checks made on the VM form land on the first adapter; the second adapter
				// keeps CreateNet false.
				NicOptions nic = task.VmOptions.Nics[0];
				Assert.True(nic.CreateNet && nic.ConnectNet);
				Assert.False(nic.TcpIpOptions.UseDhcp);
				Assert.Equal("127.0.0.1", nic.TcpIpOptions.IpAddress);
				Assert.Equal("255.0.0.0", nic.TcpIpOptions.SubnetMAsk);
				Assert.False(task.VmOptions.Nics[1].CreateNet);
			});
		}

		[Fact]
		public void ThePreferencesApplyASettingAUserProfileAndATaskProfileThatLoadBackAndRefuseAnEmailAddressWithoutAt()
		{
			Ui.Run(() =>
			{
				InvApplication.ProductActivator = new ValmezoActivator();
				UserSettings.Current.ShowTips = false;
				InvApplication.UserSettings = UserSettings.Current;
				try
				{
					Form form = null, dialog = null;
					string refused = null;
					// Steps in order: add the user profile "operator", add the task profile "to
					// workstation", turn on the finish email with "operator" (no @) and a limit of
					// 3 tasks, then press OK, which is refused; after that box closes, a full
					// address is entered and OK is pressed again.
					Ui.Play(
						() => (form = Ui.Find("PreferencesForm")) != null && Show(Ui.Child<Button>(form, "buttonAddProfile")) && Ui.Click(Ui.Child<Button>(form, "buttonAddProfile")),
						() => (dialog = Ui.Find("InvUserProfileDialog")) != null && Set(dialog, "textName", "operator") && Set(dialog, "textLogin", "ops")
							&& Set(dialog, "textPassword", "ops-pass") && Ui.Click(Ui.Child<Button>(dialog, "buttonOK")),
						() => Ui.Find("InvUserProfileDialog") == null && Show(Ui.Child<Button>(form, "buttonAddTaskProfile")) && Ui.Click(Ui.Child<Button>(form, "buttonAddTaskProfile")),
						() => (dialog = Ui.Find("TaskProfilePropertiesForm")) != null && Set(dialog, "textBoxTaskProfileName", "to workstation") && Ui.Click(Ui.Child<Button>(dialog, "buttonOK")),
						() => Ui.Find("TaskProfilePropertiesForm") == null && Show(Ui.Child<CheckBox>(form, "checkEmailEnableNotifyOnFinish"))
							&& (Ui.Child<CheckBox>(form, "checkEmailEnableNotifyOnFinish").Checked = true) && Set(form, "textEmailToSendOnFinish", "operator")
							&& (Ui.Child<CheckBox>(form, "checkLimitTasks").Checked = true) && Set(form, "numericMaxTasks", "3") && Ui.Click(Ui.Child<Button>(form, "buttonOK")),
						() => (refused = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.OK),
						() => Ui.Find("InvMessageBoxForm") == null && Set(form, "textEmailToSendOnFinish", "operator@example.com") && Ui.Click(Ui.Child<Button>(form, "buttonOK")));
					// as Tools > Preferences opens it
					PreferencesForm preferences = new PreferencesForm();
					preferences.Initialize();
					preferences.ShowDialog();

					// New storage objects and a fresh Load read the files back, so the asserts
					// check what was saved rather than the dialog's memory.
					InvUserProfileStorage userProfiles = new InvUserProfileStorage(Path.Combine(InvApplication.LocalApplicationDataPath, "userProfiles.dat"));
					userProfiles.Load();
					TaskProfilesStorage taskProfiles = new TaskProfilesStorage(Path.Combine(InvApplication.LocalApplicationDataPath, "Settings", "taskprofiles.hmb"));
					taskProfiles.Load();
					UserSettings.Current.Load();

					Assert.Equal("Please enter an email address.", refused);
					Assert.True(UserSettings.Current.LimitRunningTasks);
					Assert.Equal(3, UserSettings.Current.MaxRunningTasks);
					Assert.True(UserSettings.Current.EmailEnableNotyfyOnFinish);
					Assert.Equal("operator@example.com", UserSettings.Current.EmailToSendOnFinish);
					Assert.Equal("operator", UserSettings.Current.DefaultUserProfile);
					// Exactly one saved profile is expected, which holds because the finally block
					// empties the profiles after each run.
					InvUserProfile profile = Assert.Single(userProfiles.Profiles);
					Assert.Equal(new[] { "operator", "ops", "ops-pass" }, new[] { profile.Name, profile.Login, profile.Password });
					Assert.Contains(taskProfiles.TaskProfiles, p => p.ProfileName == "to workstation");
				}
				finally
				{
					// the settings and user profiles, in memory and saved, as the other tests find them
					UserSettings.Current.LimitRunningTasks = UserSettings.Current.EmailEnableNotyfyOnFinish = false;
					// The chained assignment sets both values to null.
					UserSettings.Current.DefaultUserProfile = UserSettings.Current.EmailToSendOnFinish = null;
					UserSettings.Current.Save();
					// Empties the profile list and saves it, so the profile file written by this
					// test holds none for the next one.
					Dravelin.Valmezo.Client.Gui.Main.MainForm.UserProfiles.Profiles.Clear();
					Dravelin.Valmezo.Client.Gui.Main.MainForm.UserProfiles.Save(true);
					InvApplication.ProductActivator = null;
					InvApplication.UserSettings = null;
				}
			});
		}
	}
}

/*
 * Exercises shared GUI forms on the UI thread through Ui.Run. Before a call that opens modal
 * windows, Ui.Play queues steps that find each window by form name, read its text, and press or
 * click its buttons. The checks then compare the return values and the captured texts. The
 * settings page tests point InvApplication.UserSettings at UserSettings.Current, so the page's
 * changes land in the shared settings object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Security;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized.Preferences;
using Dravelin.SharedGui.Forms.Specialized.Activation;
using Xunit;

namespace Valmezo.Tests.Gui
{
	/// <summary>
	/// The shared GUI layer as the client uses it, under an X display (Xvfb): message boxes, the activation wizard,
	/// a preferences page, the background task form and a dialog's required field.
	/// </summary>
	[Collection("Gui")]
	public class GuiTests
	{
		/// <summary>
		/// Both answers are checked, so ShowQuestion returns the button that was pressed and not a
		/// fixed value.
		/// </summary>
		[Theory]
		[InlineData(DialogResult.Yes)]
		[InlineData(DialogResult.No)]
		public void AQuestionIsAnsweredYesOrNo(DialogResult answer)
		{
			Ui.Run(() =>
			{
				string shown = null;
				// The step finds the box, keeps its text and presses the given answer in the same
				// step.
				Ui.Play(() => (shown = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), answer));
				Assert.Equal(answer, InvMessageBox.ShowQuestion(null, "Remove the server?"));
				Assert.Equal("Remove the server?", shown);
			});
		}

		[Fact]
		public void ALinkWarningWhoseTextHoldsNoAddressIsShownAndAnswered()
		{
			Ui.Run(() =>
			{
				string shown = null;
				Ui.Play(() => (shown = Ui.Text(Ui.Find("InvMessagelinkBoxForm"))) != null && Ui.Press(Ui.Find("InvMessagelinkBoxForm"), DialogResult.OK));
				// The link is passed separately, and the shown text is just the message.
				Assert.Equal(DialogResult.OK, InvMessageBox.ShowLinkWarning(null, "The PXE service is not installed.", "http://www.downloads.example/pxe_setup.exe", null));
				Assert.Equal("The PXE service is not installed.", shown);
			});
		}

		[Fact]
		public void TheActivationWizardShowsTheRefusedActivationAndEndsWhenCancelled()
		{
			string response = Path.Combine(TestApplication.Root, "licence.aresp");
			Directory.CreateDirectory(TestApplication.Root);
			// The response file needs to exist for the wizard to use it; its content is what the
			// activator is given to check.
			File.WriteAllText(response, "response");
			Ui.Run(() =>
			{
				ActivationWizard wizard = new ActivationWizard(new Dravelin.Valmezo.Client.Tools.Implements.License.ValmezoActivator());
				Form form = null;
				string error = null, question = null;
				// The steps, in order: wait for Next to start disabled, give the response file and
				// press Next, accept the refusal, cancel once Next is enabled again, answer No to
				// stay in the wizard, cancel again and answer Yes.
				Ui.Play(
					() => (form = Ui.Find("ActivationWizardForm")) != null && !Ui.Child<Button>(form, "buttonNext").Enabled,
					() => { Ui.Child<Control>(form, "textResponseFile").Text = response; return Ui.Click(Ui.Child<Button>(form, "buttonNext")); },
					() => (error = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.OK),
					() => Ui.Child<Button>(form, "buttonNext").Enabled && Ui.Click(Ui.Child<Button>(form, "buttonCancel")),
					() => Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.No),
					() => form.Visible && Ui.Click(Ui.Child<Button>(form, "buttonCancel")),
					() => (question = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.Yes));
				// Run returns Cancel because the wizard ends through the second cancel.
				Assert.Equal(DialogResult.Cancel, wizard.Run());
				Assert.Contains("serial number not found", error);
				Assert.NotEmpty(question);
			});
		}

		[Fact]
		public void TheUserProfilesPageAppliesTheDefaultProfileInsteadOfAsking()
		{
			UserSettings settings = UserSettings.Current;
			settings.AlwaysAskCredentials = true;
			settings.DefaultUserProfile = "admin";
			// The page reads and writes the same settings object that is checked after the run.
			InvApplication.UserSettings = settings;
			Ui.Run(() =>
			{
				using (Form host = new Form())
				{
					UserProfilesSettingsPage page = new UserProfilesSettingsPage { Dock = DockStyle.Fill };
					host.Controls.Add(page);
					page.Initialize();
					page.Profiles = new List<InvUserProfile> { new InvUserProfile("admin", @"DOMAIN\admin", "s3cret!") { IsDefault = true } };
					host.Show();
					// A freshly loaded page reports no unsaved change.
					Assert.False(page.SettingsChanged);

					// Turning off "always ask" marks the page changed; ApplySettings writes into
					// settings and clears the mark.
					Ui.Child<InvRadioGroup>(page, "radioGroupCredentialsSettings").Value = false;
					Assert.True(page.SettingsChanged);
					Assert.True(page.ApplySettings());
					Assert.False(page.SettingsChanged);
				}
			});
			Assert.False(settings.AlwaysAskCredentials);
			Assert.Equal("admin", settings.DefaultUserProfile);
		}

		[Fact]
		public void AUserProfileWithoutANameIsRefusedUntilOneIsTyped()
		{
			InvApplication.UserSettings = UserSettings.Current;
			Ui.Run(() =>
			{
				using (Form host = new Form())
				{
					UserProfilesSettingsPage page = new UserProfilesSettingsPage { Dock = DockStyle.Fill };
					host.Controls.Add(page);
					// The profiles come first: the stand-in's option set raises ValueChanged when Translate renames its items,
					// and with no profiles yet the page would disable its buttons.
					page.Profiles = new List<InvUserProfile>();
					page.Initialize();
					host.Show();

					Form dialog = null;
					string warning = null;
					// The first OK, with no name typed, brings the warning; the name and login are
					// typed only after it is closed.
					Ui.Play(
						() => (dialog = Ui.Find("InvUserProfileDialog")) != null && Ui.Click(Ui.Child<Button>(dialog, "buttonOK")),
						() => (warning = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.OK),
						() => { Ui.Child<Control>(dialog, "textName").Text = "backup"; Ui.Child<Control>(dialog, "textLogin").Text = "operator"; return Ui.Click(Ui.Child<Button>(dialog, "buttonOK")); });
					Ui.Child<Button>(page, "buttonAddProfile").PerformClick();

					Assert.Equal("Enter the name of the user profile.", warning);
					Assert.Equal("backup", page.Profiles.Single().Name);
					Assert.Equal("operator", page.Profiles.Single().Login);
					// The first and only profile is made default on its own.
					Assert.True(page.Profiles.Single().IsDefault);
				}
			});
		}

		[Fact]
		public void TheSelectedUserProfilesAreAllRemoved()
		{
			InvApplication.UserSettings = UserSettings.Current;
			Ui.Run(() =>
			{
				using (Form host = new Form())
				{
					UserProfilesSettingsPage page = new UserProfilesSettingsPage { Dock = DockStyle.Fill };
					host.Controls.Add(page);
					page.Profiles = new List<InvUserProfile> { new InvUserProfile("admin", @"DOMAIN\admin", "s3cret!") { IsDefault = true }, new InvUserProfile("backup", "operator", "b4ckup!") };
					// Here the profiles are set before Initialize, as in the test above.
					page.Initialize();
					host.Show();

					ListView list = Ui.Child<ListView>(page, "listViewProfiles");
					// Selecting every item tests that removal handles several selected rows at
					// once.
					foreach (ListViewItem item in list.Items)
						item.Selected = true;
					// Yes answers the confirmation that removal asks for.
					Ui.Play(() => Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.Yes));
					Ui.Child<Button>(page, "buttonRemoveProfile").PerformClick();

					Assert.Empty(page.Profiles);
					// Both the page's list and the ListView end up empty.
					Assert.Empty(list.Items);
				}
			});
		}

		[Fact]
		public void TheWaitFormRunsTheEsxNetworksTaskToItsEnd()
		{
			ServerInfo server = new ServerInfo { Address = "esx-gui", EsxRootPassword = Environment.GetEnvironmentVariable("VALMEZO_ESX_PASSWORD") ?? "vmware" };
			// EsxNetTask is created through reflection from the vcclient assembly, with the server
			// as its constructor argument.
			object task = Activator.CreateInstance(System.Reflection.Assembly.Load("vcclient")
				.GetType("Dravelin.Valmezo.Client.Common.Objects.ESX.EsxNetTask"), server);
			ArrayList nets = null;
			// Nets is read inside Ui.Run, and the list it returns holds the networks of the test
			// host.
			Ui.Run(() => nets = (ArrayList)task.GetType().GetProperty("Nets").GetValue(task));
			Assert.Contains("VM Network", nets.Cast<string>());
		}

		[Fact]
		public void ATaskThatFailsShowsItsErrorAndEndsTheWaitForm()
		{
			string error = null;
			DialogResult result = DialogResult.None;
			Ui.Run(() =>
			{
				Ui.Play(() => (error = Ui.Text(Ui.Find("InvMessageBoxForm"))) != null && Ui.Press(Ui.Find("InvMessageBoxForm"), DialogResult.OK));
				// The task's exception message is shown in a box, and Execute returns Abort.
				result = InvBackgroundTaskRunner.Execute(new FailingTask(), null);
			});
			Assert.Equal(DialogResult.Abort, result);
			Assert.Equal("The server is not reachable.", error);
		}

		private class FailingTask : InvBackgroundTask
		{
			public override void PerformTask()
			{
				// The message is the text that the box shows and the test checks.
				throw new InvException("The server is not reachable.");
			}
		}
	}
}

using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	/// <summary>
	/// Asks for the account that logs on automatically in the virtual machine: the login of the source
	/// computer, or another one. The same dialog as the target server's login, with its own texts; a user
	/// name is required.
	/// </summary>
	internal class AutoLogonLoginForm : TargetServerLoginForm
	{
		#region Construction

		/// <param name="task">The task whose auto-logon account is shown.</param>
		public AutoLogonLoginForm(MigrationTask task)
			: this(task.AutoLogonLogin)
		{
		}

		/// <summary>
		/// A null login starts the dialog with the login unused and both boxes empty.
		/// </summary>
		private AutoLogonLoginForm(InvLogin login)
			: base(login != null, login != null ? login.Username : string.Empty, login != null ? login.Password : string.Empty)
		{
		}

		#endregion

		#region Properties

		public override string UserName
		{
			// Trimmed so that a name of only blanks counts as empty in the check made on closing.
			get { return base.UserName.Trim(); }
		}

		#endregion

		#region Methods

		protected override void UpdateUI()
		{
			base.UpdateUI();
			// The labels follow the check box; this runs after the base so it has the last word on
			// them.
			labelUserName.Enabled = labelPassword.Enabled = checkUseLogin.Checked;
		}

		#endregion

		#region Event Handlers

		protected override void OnClosing(CancelEventArgs e)
		{
			// Only an OK with the login in use needs a name; the warning keeps the dialog open on
			// the user name box.
			if (DialogResult == DialogResult.OK && UseLogin && UserName.Length == 0)
			{
				InvMessageBox.ShowWarning(this, Translator.GetString(GetType(), "messageUsernameRequired"));
				textUserName.Focus();
				e.Cancel = true;
			}
			base.OnClosing(e);
		}

		#endregion
	}
}

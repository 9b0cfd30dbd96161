/*
 * Dialog that asks for credentials for a remote computer, prefilled from that computer's cached
 * login, and verifies them before it closes with OK. Clicking OK shows a wait cursor, deactivates
 * the login panel and OK button, and passes an InvLogin built from the text boxes to a
 * BackgroundWorker that calls RemoteConnection.CheckLogin. The completion handler reactivates the
 * controls, then either closes with DialogResult.OK or shows a message chosen by the exception
 * type. The username text box is hidden: the combo box is the visible input, and it copies its
 * text into that box, whose change enables or disables OK.
 */
namespace Dravelin.Valmezo.Client.Gui.Misc.Forms {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Dravelin.SharedGui.Forms;
	using Dravelin.SharedCore.Security;
	using Dravelin.SharedCore.Computer.Utils;
	using Dravelin.SharedCore.Common;
	using Dravelin.SharedCore.Net;
	using Dravelin.Valmezo.Client.Gui.Utils;

	internal class LoginForm : InvForm {
		private IContainer components			= null;
		private InvLabel     labelUsername;
		private InvTextBox   textUsername;
		private InvTextBox textPassword;
		private InvLabel labelPassword;
		private InvButton buttonOK;
		private InvButton buttonCancel;
		private InvPanel panelLogin;
		private InvPanel panelButtons;
		private InvComputer computer;
		private BackgroundWorker backgroundWorker;
		private InvComboBox comboUserName;
		private bool active								= true;

		private LoginForm() : base() {
			InitializeComponent();
		}

		public LoginForm(InvComputer computer)
			: this() {

			Computer									= computer;
		}

		protected override void Dispose(bool disposing) {
			if(disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		protected override void InitEventHandlers() {
			textUsername.TextChanged					+= new EventHandler(OnChildControlValueChanged);
			comboUserName.TextChanged					+= new EventHandler(OnUserNameComboTextChanged);
			buttonOK.Click								+= new EventHandler(OnOKClicked);
		}

		public override void Translate() {
			Text										= Translator.GetString(GetType(), "Title").Replace("{computer}", computer.RemoteName);
			labelUsername.Text							= Translator.GetString(GetType(), "labelUsername");
			labelPassword.Text							= Translator.GetString(GetType(), "labelPassword");
			buttonOK.Text								= GuiCommonStrings.GetButtonName("OK");
			buttonCancel.Text							= GuiCommonStrings.GetButtonName("Cancel");			
			ToolTipManager.SetToolTip(textUsername, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "textUsername")));
			ToolTipManager.SetToolTip(textPassword, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "textPassword")));
		}

		#region Properties

		private InvComputer Computer {
			get { return computer; }
			// A null cached login clears both fields, so nothing from a previous computer remains.
			set {
				computer								= value;
                InvLogin login							= computer.CachedLogin;

				if(login != null) {
					textUsername.Text					= login.Username;
					textPassword.Text					= login.Password;
				}
				else {
					textUsername.Text					= string.Empty;
					textPassword.Text					= string.Empty;
				}
			}
		}

		private BackgroundWorker BackgroundWorker {
			get {
				// Created lazily, once per form, with its handlers attached only at creation, so
				// repeated OK clicks reuse one worker.
				if(backgroundWorker == null) {
					backgroundWorker					= new BackgroundWorker();
					backgroundWorker.WorkerSupportsCancellation = true;
					backgroundWorker.DoWork				+= new DoWorkEventHandler(DoCheckLogin);
					backgroundWorker.RunWorkerCompleted	+= new RunWorkerCompletedEventHandler(CheckLoginCompleted);
				}

				return backgroundWorker;
			}
		}
		#endregion Properties

		#region BackgroundWorker
		private void DoCheckLogin(object sender, DoWorkEventArgs e) {
			// Runs on the worker thread. Success means CheckLogin returned without throwing, and
			// any exception arrives as e.Error in the completion handler.
			RemoteConnection.CheckLogin(Computer, (InvLogin)e.Argument);
		}

		private void CheckLoginCompleted(object sender, RunWorkerCompletedEventArgs e) {
			// Controls are reactivated before the result is examined, so after an error the user
			// can edit the fields and try again.
			Active										= true;
			this.WaitCursor								= false;

			if(e.Error == null) {
				DialogResult							= DialogResult.OK;
				
				Close();
			}
			else if(e.Error is Win32Exception) {
				if(e.Cancelled == false) {
					Win32Exception ex					= (Win32Exception)e.Error;

					// Native error 1219 gets the text under LoginError_SessionCredentialConflict,
					// and any other Win32 error shows its own message.
					if(ex.NativeErrorCode == 1219)
						InvMessageBox.ShowError(this, Translator.GetString(GetType(), "LoginError_SessionCredentialConflict"));
					else
						InvMessageBox.ShowError(this, e.Error.Message);
				}
			}
			else if(e.Error is ComputerResourcesException) {
				ComputerResourcesException ex			= (ComputerResourcesException)e.Error;

				// Failure and UnknownComputer both show the admin-rights message. Other codes,
				// like non-matching exception types, are only logged, and the dialog stays open
				// with no message.
				if(ex.Code == ComputerResourcesStatus.Failure)
					InvMessageBox.ShowError(this, Translator.GetString(GetType(), "LoginError_NotAdminRights"));
				else if(ex.Code == ComputerResourcesStatus.UnknownComputer)
					InvMessageBox.ShowError(this, Translator.GetString(GetType(), "LoginError_NotAdminRights"));
				else if(ex.Code == ComputerResourcesStatus.CannotLoad)
					InvMessageBox.ShowError(this, Translator.GetString(GetType(), "LoginError_CheckFirewall"));
				else
					Log.ErrorFormat("ExceptionA Code :{0}", e.Error.Message);
			}
			else
				Log.ErrorFormat("ExceptionB Code :{0}", e.Error.Message);
		}
		#endregion BackgroundWorker

		#region UI events
		private void OnChildControlValueChanged(object sender, EventArgs e) {
			UpdateUI();
		}

		private void OnUserNameComboTextChanged(object sender, EventArgs e) {
			// Copying into the hidden text box raises its TextChanged, which is what refreshes the
			// OK button.
			textUsername.Text							= comboUserName.Text;
		}

		private void OnOKClicked(object sender, EventArgs e) {
			WaitCursor									= true;
			Active										= false;

			BackgroundWorker.RunWorkerAsync(new InvLogin(textUsername.Text, textPassword.Text));
		}
		#endregion UI events

		#region control overrides
		protected override void OnShown(EventArgs e) {
			UpdateUI();
		}

		protected override void OnClosing(CancelEventArgs e) {
			if(BackgroundWorker.IsBusy == true)
				BackgroundWorker.CancelAsync();
		}
		#endregion control overrides

		#region UI updates
		private void UpdateUI() {
			// Only the username is required. An empty password still enables OK.
			buttonOK.Enabled							= string.IsNullOrEmpty(textUsername.Text) == false;
		}
		#endregion UI updates

		#region Properties
		public override bool Active {
			get { return active; }
			set {
				// Only the login panel and OK button are toggled, so Cancel stays usable while a
				// check is running.
				if(value != active) {
					active								= value;
					panelLogin.Active					= active;
					buttonOK.Active						= active;
				}
			}
		}
		#endregion Properties

        #region Designer generated code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
			this.labelUsername = new Dravelin.SharedGui.Forms.InvLabel();
			this.textUsername = new Dravelin.SharedGui.Forms.InvTextBox();
			this.textPassword = new Dravelin.SharedGui.Forms.InvTextBox();
			this.labelPassword = new Dravelin.SharedGui.Forms.InvLabel();
			this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
			this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
			this.panelLogin = new Dravelin.SharedGui.Forms.InvPanel();
			this.comboUserName = new Dravelin.SharedGui.Forms.InvComboBox();
			this.panelButtons = new Dravelin.SharedGui.Forms.InvPanel();
			((System.ComponentModel.ISupportInitialize)(this.textUsername)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textPassword)).BeginInit();
			this.panelLogin.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboUserName)).BeginInit();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelUsername
			// 
			this.labelUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelUsername.Location = new System.Drawing.Point(10, 10);
			this.labelUsername.Name = "labelUsername";
			this.labelUsername.Size = new System.Drawing.Size(274, 14);
			this.labelUsername.TabIndex = 0;
			this.labelUsername.Text = "labelUsername";
			// 
			// textUsername
			// 
			this.textUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textUsername.Location = new System.Drawing.Point(10, 53);
			this.textUsername.Name = "textUsername";
			this.textUsername.Size = new System.Drawing.Size(274, 21);
			this.textUsername.TabIndex = 1;
			this.textUsername.Visible = false;
			// 
			// textPassword
			// 
			this.textPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textPassword.Location = new System.Drawing.Point(10, 80);
			this.textPassword.Name = "textPassword";
			this.textPassword.PasswordChar = '*';
			this.textPassword.Size = new System.Drawing.Size(274, 21);
			this.textPassword.TabIndex = 3;
			// 
			// labelPassword
			// 
			this.labelPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelPassword.Location = new System.Drawing.Point(10, 60);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(274, 14);
			this.labelPassword.TabIndex = 2;
			this.labelPassword.Text = "labelPassword";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(128, 10);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 22);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "buttonOK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(209, 10);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 22);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "buttonCancel";
			// 
			// panelLogin
			// 
			this.panelLogin.Controls.Add(this.comboUserName);
			this.panelLogin.Controls.Add(this.labelUsername);
			this.panelLogin.Controls.Add(this.textUsername);
			this.panelLogin.Controls.Add(this.labelPassword);
			this.panelLogin.Controls.Add(this.textPassword);
			this.panelLogin.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelLogin.Location = new System.Drawing.Point(0, 0);
			this.panelLogin.Name = "panelLogin";
			this.panelLogin.Size = new System.Drawing.Size(294, 112);
			this.panelLogin.TabIndex = 0;
			// 
			// comboUserName
			// 
			this.comboUserName.AutoComplete = true;
			this.comboUserName.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2000;
			this.comboUserName.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			valueListItem1.DataValue = "defaultItem";
			this.comboUserName.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1});
			this.comboUserName.Location = new System.Drawing.Point(10, 30);
			this.comboUserName.Name = "comboUserName";
			this.comboUserName.Size = new System.Drawing.Size(274, 21);
			this.comboUserName.TabIndex = 4;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonOK);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelButtons.Location = new System.Drawing.Point(0, 112);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(294, 40);
			this.panelButtons.TabIndex = 1;
			// 
			// LoginForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(294, 152);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelLogin);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "LoginForm";
			((System.ComponentModel.ISupportInitialize)(this.textUsername)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textPassword)).EndInit();
			this.panelLogin.ResumeLayout(false);
			this.panelLogin.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboUserName)).EndInit();
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

        }
		#endregion Designer generated code
    }
}

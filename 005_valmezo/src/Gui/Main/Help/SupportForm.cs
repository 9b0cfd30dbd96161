/*
 * Collects log files into an archive, then either shows its path or mails it to support with the
 * user's typed comment. Both buttons go through MakeArchive, which disables the buttons and starts
 * a lazily built background worker to prepare the logs off the UI thread. The sendMail field
 * carries the user's choice to the completion handler, which mails by MAPI or SMTP depending on
 * the notification setting. Failures of the project's own exception type are shown in the result
 * label, and any other error is rethrown.
 */
#region Using

using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Common;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Helpers;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedGui.Forms;

#endregion Using

namespace Dravelin.Valmezo.Client.Gui.Main.Help
{
	internal class SupportForm : InvForm
	{
		#region Constructors & Destructor

		public SupportForm()
		{
			InitializeComponent();
		}

		#endregion Constructors & Destructor

		#region Public

		protected override void InitEventHandlers()
		{
			buttonSend.Click += OnSendClicked;
			buttonArchive.Click += OnArchiveClicked;
			buttonClose.Click += OnCloseClicked;
		}

		/// <summary>
		/// The result label starts with the not-prepared text and copies the comment label's text
		/// color.
		/// </summary>
		public override void Translate()
		{
			Text = Translator.GetString(GetType(), "Title");
			labelSupportInfo.Text = Translator.GetString(GetType(), "Promt");
			labelSendLogsToSupport.Text = Translator.GetString(GetType(), "Comment");
			labelClickToArchive.Text = Translator.GetString(GetType(), "ArchiveLabel");
			textResult.Text = Translator.GetString(GetType(), "CommentEnterHere");
			buttonSend.Text = Translator.GetString(GetType(), "ButtonSend");
			buttonArchive.Text = Translator.GetString(GetType(), "ArchiveButton");
			groupBoxResult.Text = Translator.GetString(GetType(), "LabelPath");
			linkLabelResult.Value = Translator.GetString(GetType(), "NotPrepared");
			linkLabelResult.Appearance.ForeColor = labelSendLogsToSupport.Appearance.ForeColor;
		}

		#endregion

		#region Private

		#region BackgroundWorker

		private delegate string LogsManagmentHandler();

		/// <summary>
		/// Created on first use, so its handlers are attached exactly once and the same worker is
		/// reused afterwards.
		/// </summary>
		private BackgroundWorker BackgroundWorker
		{
			get
			{
				if (backgroundWorker == null)
				{
					backgroundWorker = new BackgroundWorker();
					backgroundWorker.WorkerSupportsCancellation = true;
					backgroundWorker.DoWork += DoLogsPreparing;
					backgroundWorker.RunWorkerCompleted += LogsPreparingCompleted;
				}
				return backgroundWorker;
			}
		}

		/// <summary>
		/// Runs on a worker thread and touches no controls. The archive path becomes e.Result, and
		/// an exception thrown here arrives as e.Error in LogsPreparingCompleted.
		/// </summary>
		private static void DoLogsPreparing(object sender, DoWorkEventArgs e)
		{
			e.Result = LogsManager.PrepareLogsToSend();
		}

		/// <summary>
		/// Cursor and panel are restored before anything else, so the form is usable again after
		/// both success and failure.
		/// </summary>
		private void LogsPreparingCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			WaitCursor = false;

			panelInfo.Active = true;

			if (e.Error == null)
			{
				#region Prepared

				var path = (string)e.Result;

				if (sendMail == true)
				{
					// A setting of 0 sends through MAPI. Any other value sends through SMTP with
					// the configured host, port and credentials.
					if (UserSettings.Current.NotificationMethod == 0)
					{
						MapiHelper.Instance().SendMessage(new MapiMessage
						{
							subject = "Support mail",
							toAddresses = new[] { "support@vendor.example" },
							body = textResult.Text,
							pathToAttachments = new[] { path },
							deleteLogs = false
									  });
					}
					else
					{
						string passw;
						// An empty stored password gives an empty password. Otherwise the stored
						// value is decrypted, and if that returns an empty string the stored value
						// is used as it is.
						SmtpHelper.Instance().SendMessage(new SmtpMessage()
						{
							subject = "Support mail",
							toAddresses = new[] {"support@vendor.example"},
							body = textResult.Text,
							pathToAttachments = new[] {path},
                            host = UserSettings.Current.SmtpHost,
                            port = UserSettings.Current.SmtpPort,
                            username = UserSettings.Current.SmtpUsername,
                            password = !string.IsNullOrEmpty(UserSettings.Current.SmtpPassword) ? (string.IsNullOrEmpty(passw = Dravelin.SharedCore.License.PasswordCryptographer.DecryptPassword(UserSettings.Current.SmtpPassword)) ? UserSettings.Current.SmtpPassword : passw) : string.Empty,
                            fromAddress = UserSettings.Current.SmtpAddress,
                            deleteLogs = false
						});
					}					

					// Cleared after sending, so a later completion does not mail again unless Send
					// sets it anew.
					sendMail = false;
					InvMessageBox.ShowInfo(this, Translator.GetString(GetType(), "SuccessfulSend"));
				}

				linkLabelResult.Value = path;
				UpdateUI(true);

				#endregion Prepared
			}
			else
			{
				UpdateUI(true);

				if (e.Error is HmbException)
				{
					#region Our errors

					// The translated failure text holds placeholders that are replaced by the
					// client log file path and the tools logs folder path.
					linkLabelResult.Value = Translator.GetString(GetType(), "textResult_Fail")
						.Replace("{clientlog}", Log.File)
						.Replace("{toolslogs}", LogsManager.LogsFolderFullPath);

					var exception = (HmbException)e.Error;
					if (exception.InnerException != null)
						linkLabelResult.Value += Environment.NewLine + string.Format("Reason: {0}", exception.InnerException.Message);

					#endregion Our errors
				}
				else
				{
					throw e.Error;
				}
			}
		}

		#endregion BackgroundWorker

		private void UpdateUI(bool isEnabled)
		{
			buttonArchive.Enabled = isEnabled;
			buttonSend.Enabled = isEnabled;
		}

		private void OnSendClicked(object sender, EventArgs e)
		{
			panelInfo.Active = false;
			WaitCursor = true;
			// Read by LogsPreparingCompleted to decide whether the prepared archive is also
			// mailed.
			sendMail = true;

			MakeArchive();
		}

		private void OnCloseClicked(object sender, EventArgs e)
		{
			Close();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// This only requests cancellation and does not stop the form from closing.
			if (BackgroundWorker.IsBusy)
			{
				BackgroundWorker.CancelAsync();
			}
		}

		private void OnArchiveClicked(object sender, EventArgs e)
		{
			WaitCursor = true;
			sendMail = false;
			MakeArchive();
		}

		private void MakeArchive()
		{
			// Disabling both buttons stops a second click from calling RunWorkerAsync on a busy
			// worker, which would throw. Both completion paths re-enable them.
			UpdateUI(false);
			panelInfo.Active = false;
			WaitCursor = true;
			BackgroundWorker.RunWorkerAsync(new LogsManagmentHandler(LogsManager.PrepareLogsToSend));
		}

		#endregion

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SupportForm));
            this.labelSendLogsToSupport = new Dravelin.SharedGui.Forms.InvLabel();
            this.panelInfo = new Dravelin.SharedGui.Forms.InvPanel();
            this.buttonSend = new Dravelin.SharedGui.Forms.InvButton();
            this.labelSupportInfo = new Dravelin.SharedGui.Forms.InvLabel();
            this.textResult = new Dravelin.SharedGui.Forms.InvTextBox();
            this.buttonClose = new Dravelin.SharedGui.Forms.InvButton();
            this.panelButtons = new Dravelin.SharedGui.Forms.InvPanel();
            this.labelClickToArchive = new Dravelin.SharedGui.Forms.InvLabel();
            this.buttonArchive = new Dravelin.SharedGui.Forms.InvButton();
            this.groupBoxResult = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.linkLabelResult = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.panelInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textResult)).BeginInit();
            this.panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxResult)).BeginInit();
            this.groupBoxResult.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSendLogsToSupport
            // 
            this.labelSendLogsToSupport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSendLogsToSupport.Location = new System.Drawing.Point(8, 69);
            this.labelSendLogsToSupport.Name = "labelSendLogsToSupport";
            this.labelSendLogsToSupport.Size = new System.Drawing.Size(529, 15);
            this.labelSendLogsToSupport.TabIndex = 1;
            this.labelSendLogsToSupport.Text = "labelSendLogsToSupport";
            // 
            // panelInfo
            // 
            this.panelInfo.Controls.Add(this.buttonSend);
            this.panelInfo.Controls.Add(this.labelSupportInfo);
            this.panelInfo.Controls.Add(this.textResult);
            this.panelInfo.Controls.Add(this.labelSendLogsToSupport);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInfo.Location = new System.Drawing.Point(0, 0);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(549, 218);
            this.panelInfo.TabIndex = 0;
            // 
            // buttonSend
            // 
            this.buttonSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSend.Location = new System.Drawing.Point(390, 190);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(149, 22);
            this.buttonSend.TabIndex = 0;
            this.buttonSend.Text = "buttonSend";
            // 
            // labelSupportInfo
            // 
            this.labelSupportInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSupportInfo.Location = new System.Drawing.Point(8, 12);
            this.labelSupportInfo.Name = "labelSupportInfo";
            this.labelSupportInfo.Size = new System.Drawing.Size(529, 55);
            this.labelSupportInfo.TabIndex = 0;
            this.labelSupportInfo.Text = "hmbLabel1";
            // 
            // textResult
            // 
            this.textResult.AcceptsReturn = true;
            this.textResult.AcceptsTab = true;
            this.textResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textResult.Location = new System.Drawing.Point(8, 90);
            this.textResult.Multiline = true;
            this.textResult.Name = "textResult";
            this.textResult.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this.textResult.Size = new System.Drawing.Size(529, 94);
            this.textResult.TabIndex = 3;
            this.textResult.Text = "textResult";
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(211, -24);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(149, 22);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "buttonClose";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.labelClickToArchive);
            this.panelButtons.Controls.Add(this.buttonArchive);
            this.panelButtons.Controls.Add(this.groupBoxResult);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelButtons.Location = new System.Drawing.Point(0, 218);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(549, 185);
            this.panelButtons.TabIndex = 1;
            // 
            // labelClickToArchive
            // 
            this.labelClickToArchive.Location = new System.Drawing.Point(8, 6);
            this.labelClickToArchive.Name = "labelClickToArchive";
            this.labelClickToArchive.Size = new System.Drawing.Size(529, 55);
            this.labelClickToArchive.TabIndex = 15;
            this.labelClickToArchive.Text = "labelClickToArchive";
            // 
            // buttonArchive
            // 
            this.buttonArchive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonArchive.Location = new System.Drawing.Point(390, 67);
            this.buttonArchive.Name = "buttonArchive";
            this.buttonArchive.Size = new System.Drawing.Size(149, 22);
            this.buttonArchive.TabIndex = 4;
            this.buttonArchive.Text = "buttonArchive";
            // 
            // groupBoxResult
            // 
            this.groupBoxResult.Controls.Add(this.buttonClose);
            this.groupBoxResult.Controls.Add(this.linkLabelResult);
            this.groupBoxResult.Location = new System.Drawing.Point(12, 91);
            this.groupBoxResult.Name = "groupBoxResult";
            this.groupBoxResult.Size = new System.Drawing.Size(525, 86);
            this.groupBoxResult.SupportThemes = false;
            this.groupBoxResult.TabIndex = 14;
            // 
            // linkLabelResult
            // 
            this.linkLabelResult.ActiveLinkAppearance = appearance1;
            this.linkLabelResult.HotTrackLinkAppearance = appearance2;
            this.linkLabelResult.LinkAppearance = appearance3;
            this.linkLabelResult.Location = new System.Drawing.Point(6, 15);
            this.linkLabelResult.Name = "linkLabelResult";
            this.linkLabelResult.Padding = new System.Drawing.Size(0, 0);
            this.linkLabelResult.Size = new System.Drawing.Size(513, 55);
            this.linkLabelResult.TabIndex = 12;
            this.linkLabelResult.TabStop = true;
            this.linkLabelResult.TreatValueAs = Infragistics.Win.FormattedLinkLabel.TreatValueAs.Text;
            this.linkLabelResult.Value = "";
            this.linkLabelResult.VisitedLinkAppearance = appearance4;
            // 
            // SupportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(549, 403);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SupportForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SupportForm";
            this.panelInfo.ResumeLayout(false);
            this.panelInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textResult)).EndInit();
            this.panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxResult)).EndInit();
            this.groupBoxResult.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		private IContainer components;
		private InvLabel labelSendLogsToSupport;
		private InvPanel panelInfo;
		private InvPanel panelButtons;
		private InvButton buttonSend;
		private InvTextBox textResult;
		private InvLabel labelSupportInfo;
		/// <summary>
		/// Set by the Send and Archive handlers and read once the worker finishes.
		/// </summary>
		private bool sendMail;
		private InvGroupBox groupBoxResult;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel linkLabelResult;
		private InvLabel labelClickToArchive;
		private InvButton buttonArchive;
		private InvButton buttonClose;
		private BackgroundWorker backgroundWorker;

		#endregion Designer
	}
}

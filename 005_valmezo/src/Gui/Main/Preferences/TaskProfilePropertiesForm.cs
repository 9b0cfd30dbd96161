/*
 * Shows a dialog for creating or editing a task profile: a name box on top, with an embedded
 * advanced properties control that holds the rest of the profile's settings. SetData wraps the
 * given profile in a new migration task and hands it to the embedded control, remembering the
 * original name in edit mode. GetData takes the profile back from that control and puts the typed
 * name on it. When the dialog closes with OK, the name is checked against the stored profiles, a
 * reserved placeholder and blank input before the embedded control gets its own say on closing.
 */
using System;
using System.Text;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Forms;
using System.ComponentModel;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
	internal class TaskProfilePropertiesForm : InvForm
	{
		/// <summary>
		/// Fixed in the constructor; it picks how uniqueness is checked: skip the profile's own
		/// original name, or do a plain lookup in storage.
		/// </summary>
		private bool isEditMode;
		/// <summary>
		/// Captured by SetData in edit mode, so that keeping the same name while editing is not
		/// reported as a duplicate.
		/// </summary>
		private string editingProfileName;
		
		public TaskProfilePropertiesForm(bool isEditMode)
		{
			this.isEditMode = isEditMode;
			InitializeComponent();
			// The embedded control is only created inside InitializeComponent, so it can only be
			// initialized after that call.
			advancedPropertiesControl.Initialize();
			advancedPropertiesControl.UseProfileTask = true;
		}

		protected override void InitChildControls()
		{
		}

		public override void Translate()
		{
			Text = Translator.GetString(GetType(), "Title");
			groupBoxTaskProfileInfo.Text = Translator.GetString(GetType(), "groupBoxTaskProfileInfo");
			this.labelTaskProfileName.Text = Translator.GetString(GetType(), "labelTaskProfileName");

		}
		protected override void InitEventHandlers()
		{
		}
		protected override void TuneForm()
		{
			base.TuneForm();
			// Enter and Escape map to the embedded control's own buttons instead of buttons on
			// this form.
			AcceptButton = advancedPropertiesControl.AcceptButton;
			CancelButton = advancedPropertiesControl.CancelButton;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			bool isValid = true;

			// The name is validated only for OK; any other result goes straight to the embedded
			// control's closing check.
			if (DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				//it needs to check the name for unintance
				if (isEditMode)
				{
					string localName;

					// Example: editing "Daily" and renaming it to "Weekly" fails if another stored
					// profile is named "Weekly", but keeping "Daily" passes because that entry
					// equals editingProfileName. string.Equals is ordinal and case-sensitive, so
					// "weekly" would not clash.
					foreach (TaskProfile taskProfile in TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles)
					{
						localName = taskProfile.ProfileName;
						if (!localName.Equals(editingProfileName) && localName.Equals(this.textBoxTaskProfileName.Text))
						{
							isValid = false;
							break;
						}
					}
				}
				else
				{
					isValid = !TaskProfilesStorageManager.TaskProfilesStorage.isContains(this.textBoxTaskProfileName.Text);
				}

				// A name equal to the translated "None" text in parentheses is refused, whatever
				// storage holds.
				if (this.textBoxTaskProfileName.Text.Equals("(" + Translator.GetString("None") + ")"))
				{
					isValid = false;
				}

				//empty name is also unacceptable
				if (isValid)
				{
					// Checked only while the name is still valid; whitespace-only input such as "
					// " trims to length 0 and fails.
					isValid = this.textBoxTaskProfileName.Text.Trim().Length > 0;
				}
			}

			if (isValid || DialogResult != System.Windows.Forms.DialogResult.OK)
			{
				// Even with a valid name, the embedded control can keep the dialog open by
				// returning false.
				if (!advancedPropertiesControl.OnClosing(DialogResult))
				{
					e.Cancel = true;
				}
			}
			else
			{
				// A refused name keeps the dialog open with a warning, and the embedded control is
				// not consulted.
				InvMessageBox.ShowWarning(this, Translator.GetString("MW_InvalidTaskProfileName"));
				e.Cancel = true;
			}
		}

		#region Public Members

		public void SetData(TaskProfile taskProfile)
		{
			// The embedded control works on migration tasks, so the profile travels to it inside a
			// fresh task.
			MigrationTask migrationTask = new MigrationTask();

			migrationTask.TaskProfile = taskProfile;

			textBoxTaskProfileName.Text = taskProfile.ProfileName;

			if (isEditMode)
			{
				editingProfileName = taskProfile.ProfileName;
			}

			advancedPropertiesControl.SetData(migrationTask, new DisksGridControl());
		}

		public TaskProfile GetData()
		{
			// The rest of the profile comes from the embedded control; only the name is taken from
			// this form's text box.
			TaskProfile taskProfile = this.advancedPropertiesControl.GetData().TaskProfile;

			taskProfile.ProfileName = textBoxTaskProfileName.Text;

			return taskProfile;
		}

		/// <summary>
		/// The active state belongs entirely to the embedded control.
		/// </summary>
		public override bool Active
		{
			get
			{
				return advancedPropertiesControl.Active;
			}
			set
			{
				advancedPropertiesControl.Active = value;
			}
		}

		#endregion

		#region Component Designer generated code
		private System.ComponentModel.IContainer components;
		private Dravelin.Valmezo.Client.Gui.Main.Migration.AdvancedPropertiesControl advancedPropertiesControl;
		private Dravelin.SharedGui.Forms.InvGroupBox groupBoxTaskProfileInfo;
		private Dravelin.SharedGui.Forms.InvTextBox textBoxTaskProfileName;
		private Dravelin.SharedGui.Forms.InvLabel labelTaskProfileName;
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskProfilePropertiesForm));
			this.groupBoxTaskProfileInfo = new Dravelin.SharedGui.Forms.InvGroupBox();
			this.textBoxTaskProfileName = new Dravelin.SharedGui.Forms.InvTextBox();
			this.labelTaskProfileName = new Dravelin.SharedGui.Forms.InvLabel();
			this.advancedPropertiesControl = new Dravelin.Valmezo.Client.Gui.Main.Migration.AdvancedPropertiesControl();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxTaskProfileInfo)).BeginInit();
			this.groupBoxTaskProfileInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textBoxTaskProfileName)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxTaskProfileInfo
			// 
			this.groupBoxTaskProfileInfo.Controls.Add(this.textBoxTaskProfileName);
			this.groupBoxTaskProfileInfo.Controls.Add(this.labelTaskProfileName);
			this.groupBoxTaskProfileInfo.Location = new System.Drawing.Point(12, 12);
			this.groupBoxTaskProfileInfo.Name = "groupBoxTaskProfileInfo";
			this.groupBoxTaskProfileInfo.Size = new System.Drawing.Size(423, 44);
			this.groupBoxTaskProfileInfo.SupportThemes = false;
			this.groupBoxTaskProfileInfo.TabIndex = 1;
			this.groupBoxTaskProfileInfo.Text = "groupBoxTaskProfileInfo";
			// 
			// textBoxTaskProfileName
			// 
			this.textBoxTaskProfileName.Location = new System.Drawing.Point(111, 16);
			this.textBoxTaskProfileName.Name = "textBoxTaskProfileName";
			this.textBoxTaskProfileName.Size = new System.Drawing.Size(306, 21);
			this.textBoxTaskProfileName.TabIndex = 0;
			// 
			// labelTaskProfileName
			// 
			this.labelTaskProfileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTaskProfileName.Location = new System.Drawing.Point(6, 19);
			this.labelTaskProfileName.Name = "labelTaskProfileName";
			this.labelTaskProfileName.Size = new System.Drawing.Size(120, 15);
			this.labelTaskProfileName.TabIndex = 2;
			this.labelTaskProfileName.Text = "labelTaskProfileName";
			// 
			// advancedPropertiesControl
			// 
			this.advancedPropertiesControl.Location = new System.Drawing.Point(11, 62);
			this.advancedPropertiesControl.MaximumSize = new System.Drawing.Size(423, 230);
			this.advancedPropertiesControl.MinimumSize = new System.Drawing.Size(423, 230);
			this.advancedPropertiesControl.Name = "advancedPropertiesControl";
			this.advancedPropertiesControl.Size = new System.Drawing.Size(423, 230);
			this.advancedPropertiesControl.TabIndex = 1;
			// 
			// TaskProfilePropertiesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(446, 292);
			this.Controls.Add(this.groupBoxTaskProfileInfo);
			this.Controls.Add(this.advancedPropertiesControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TaskProfilePropertiesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TaskProfilePropertiesForm";
			((System.ComponentModel.ISupportInitialize)(this.groupBoxTaskProfileInfo)).EndInit();
			this.groupBoxTaskProfileInfo.ResumeLayout(false);
			this.groupBoxTaskProfileInfo.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.textBoxTaskProfileName)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

	}
}

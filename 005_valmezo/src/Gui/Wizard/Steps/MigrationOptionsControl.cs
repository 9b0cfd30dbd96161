/*
 * Wizard step that shows the options for a migration to a virtual machine: disk adapter type, flat
 * image file, VM descriptor creation, VM settings and a grid of physical disks. UpdateContent
 * copies values from the shared WizardCache task into the controls. It narrows the adapter list by
 * the source operating systems and fixes some options for ESX or VMFS targets. NextAction writes
 * the choices back into the same task. A static disks grid, assigned from outside through
 * GridControl, supplies and receives the flat-image flag and the resize-down state, so it must be
 * set before InitChildControls or NextAction runs.
 */
#region Using List

using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Infragistics;
using Infragistics.Win.UltraWinGrid;

using Dravelin.Valmezo.Client.Gui;
using Dravelin.Valmezo.Client.Gui.Main.Migration;
using Dravelin.Valmezo.Client.Gui.Main.Preferences;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.Valmezo.Client.Gui.Utils;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized.Tips;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps
{
	/// <summary>
	/// Shows boot device selection interface, bad sectors skip,...
	/// </summary>
	class MigrationOptionsControl : StepControl
	{
		private System.ComponentModel.IContainer components = null;
		private MigrationOptionsGridControl migrationOptionsGridControl;
		private InvButton buttonHelp;
		private InvComboBox comboAdapterType;
		private InvLabel labelAdapterType;
		private InvCheckBox checkFlatImageFile;
		private InvCheckBox checkSeparateVolumeFiles;
		private InvButton buttonEditVmSettings;
		private InvCheckBox checkCreateVmDescriptor;
		private InvCheckBox checkBadSectors;
		private InvCheckBox checkInstallVmTools;

		/// <summary>
		/// Static, so it is shared by every instance; InitChildControls and NextAction use it
		/// without a null check.
		/// </summary>
		private static DisksGridControl gridControl;

		public MigrationOptionsControl()
		{
			InitializeComponent();
		}

		public static DisksGridControl GridControl
		{
			get { return gridControl; }
			set { gridControl = value; }
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.migrationOptionsGridControl = new MigrationOptionsGridControl();
			this.buttonHelp = new InvButton();
			this.comboAdapterType = new InvComboBox();
			this.labelAdapterType = new InvLabel();
			this.checkFlatImageFile = new InvCheckBox();
			this.checkSeparateVolumeFiles = new InvCheckBox();
			this.buttonEditVmSettings = new InvButton();
			this.checkCreateVmDescriptor = new InvCheckBox();
			this.checkBadSectors = new InvCheckBox();
			this.checkInstallVmTools = new InvCheckBox();
			((System.ComponentModel.ISupportInitialize)(this.migrationOptionsGridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboAdapterType)).BeginInit();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Size = new System.Drawing.Size(399, 72);
			// 
			// labelStepsCounter
			// 
			this.labelStepsCounter.Size = new System.Drawing.Size(399, 15);
			// 
			// migrationOptionsGridControl
			// 
			this.migrationOptionsGridControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.migrationOptionsGridControl.Location = new System.Drawing.Point(28, 226);
			this.migrationOptionsGridControl.Name = "migrationOptionsGridControl";
			this.migrationOptionsGridControl.Size = new System.Drawing.Size(399, 86);
			this.migrationOptionsGridControl.TabIndex = 15;
			// 
			// buttonHelp
			// 
			this.buttonHelp.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.buttonHelp.Location = new System.Drawing.Point(405, 196);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(22, 22);
			this.buttonHelp.TabIndex = 14;
			this.buttonHelp.Text = "?";
			// 
			// comboAdapterType
			// 
			this.comboAdapterType.Location = new System.Drawing.Point(28, 199);
			this.comboAdapterType.Name = "comboAdapterType";
			this.comboAdapterType.Size = new System.Drawing.Size(139, 21);
			this.comboAdapterType.TabIndex = 13;
			this.comboAdapterType.Text = "comboAdapterType";
			// 
			// labelAdapterType
			// 
			this.labelAdapterType.Location = new System.Drawing.Point(28, 178);
			this.labelAdapterType.Name = "labelAdapterType";
			this.labelAdapterType.RightToLeft = RightToLeft.Yes;
			this.labelAdapterType.Size = new System.Drawing.Size(167, 15);
			this.labelAdapterType.TabIndex = 0;
			this.labelAdapterType.Text = "labelAdapterType";
			// 
			// checkFlatImageFile
			// 
			this.checkFlatImageFile.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
			this.checkFlatImageFile.Location = new System.Drawing.Point(28, 108);
			this.checkFlatImageFile.Name = "checkFlatImageFile";
			this.checkFlatImageFile.Size = new System.Drawing.Size(409, 15);
			this.checkFlatImageFile.TabIndex = 9;
			this.checkFlatImageFile.Text = "checkFlatImageFile";
			// 
			// checkSeparateVolumeFiles
			// 
			this.checkSeparateVolumeFiles.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.checkSeparateVolumeFiles.Location = new System.Drawing.Point(193, 15);
			this.checkSeparateVolumeFiles.Name = "checkSeparateVolumeFiles";
			this.checkSeparateVolumeFiles.Size = new System.Drawing.Size(29, 26);
			this.checkSeparateVolumeFiles.TabIndex = 10;
			this.checkSeparateVolumeFiles.Text = "checkSeparateVolumeFiles";
			this.checkSeparateVolumeFiles.Visible = false;
			// 
			// buttonEditVmSettings
			// 
			this.buttonEditVmSettings.Location = new System.Drawing.Point(28, 150);
			this.buttonEditVmSettings.Name = "buttonEditVmSettings";
			this.buttonEditVmSettings.Size = new System.Drawing.Size(139, 22);
			this.buttonEditVmSettings.TabIndex = 12;
			this.buttonEditVmSettings.Text = "buttonEditVmSettings";
			// 
			// checkCreateVmDescriptor
			// 
			this.checkCreateVmDescriptor.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.checkCreateVmDescriptor.Location = new System.Drawing.Point(28, 129);
			this.checkCreateVmDescriptor.Name = "checkCreateVmDescriptor";
			this.checkCreateVmDescriptor.Size = new System.Drawing.Size(252, 15);
			this.checkCreateVmDescriptor.TabIndex = 11;
			this.checkCreateVmDescriptor.Text = "checkCreateVmDescriptor";
			// 
			// checkBadSectors
			// 
			this.checkBadSectors.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.checkBadSectors.Location = new System.Drawing.Point(145, 15);
			this.checkBadSectors.Name = "checkBadSectors";
			this.checkBadSectors.Size = new System.Drawing.Size(41, 20);
			this.checkBadSectors.TabIndex = 13;
			this.checkBadSectors.Text = "checkBadSectors";
			this.checkBadSectors.Visible = false;
			// 
			// checkInstallVmTools
			// 
			this.checkInstallVmTools.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.checkInstallVmTools.Location = new System.Drawing.Point(255, 12);
			this.checkInstallVmTools.Name = "checkInstallVmTools";
			this.checkInstallVmTools.Size = new System.Drawing.Size(48, 29);
			this.checkInstallVmTools.TabIndex = 14;
			this.checkInstallVmTools.Text = "checkInstallVmTools";
			this.checkInstallVmTools.Visible = false;
			// 
			// MigrationOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.checkInstallVmTools);
			this.Controls.Add(this.checkBadSectors);
			this.Controls.Add(this.buttonEditVmSettings);
			this.Controls.Add(this.checkCreateVmDescriptor);
			this.Controls.Add(this.checkSeparateVolumeFiles);
			this.Controls.Add(this.checkFlatImageFile);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.migrationOptionsGridControl);
			this.Controls.Add(this.comboAdapterType);
			this.Controls.Add(this.labelAdapterType);
			this.Name = "MigrationOptionsControl";
			this.Controls.SetChildIndex(this.labelAdapterType, 0);
			this.Controls.SetChildIndex(this.comboAdapterType, 0);
			this.Controls.SetChildIndex(this.migrationOptionsGridControl, 0);
			this.Controls.SetChildIndex(this.buttonHelp, 0);
			this.Controls.SetChildIndex(this.labelStepsCounter, 0);
			this.Controls.SetChildIndex(this.labelTitle, 0);
			this.Controls.SetChildIndex(this.checkFlatImageFile, 0);
			this.Controls.SetChildIndex(this.checkSeparateVolumeFiles, 0);
			this.Controls.SetChildIndex(this.checkCreateVmDescriptor, 0);
			this.Controls.SetChildIndex(this.buttonEditVmSettings, 0);
			this.Controls.SetChildIndex(this.checkBadSectors, 0);
			this.Controls.SetChildIndex(this.checkInstallVmTools, 0);
			((System.ComponentModel.ISupportInitialize)(this.migrationOptionsGridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboAdapterType)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Implementation of WizardForm
		protected override void InitChildControls()
		{
			migrationOptionsGridControl.Initialize();
			// Starts the checkbox from the flat-image choice last stored in the disks grid.
			checkFlatImageFile.Checked = gridControl.ImageIsFlat;

			// Fills the combo with every adapter for the target VM type; UpdateContent later
			// repopulates it with exclusions.
			ComboBoxManager.PopulateAdapterCombo(comboAdapterType, WizardCache.Task.X2VMigrationOptions.VmType);
		}

		protected override void  InitEventHandlers()
		{
			buttonHelp.Click += OnHelpClicked;
			buttonEditVmSettings.Click += OnVmSettingsClick;
			checkCreateVmDescriptor.CheckedValueChanged += onCreateVmChanged;
		}

		public override void ApplyStyle()
		{
			base.ApplyStyle();

			labelAdapterType.Font = GuiResources.HmbFont.Bold;
			buttonHelp.Font = GuiResources.HmbFont.BoldBig;
		}

		public override void Translate()
		{
			labelTitle.Text = Translator.GetString(GetType(), "labelTitle");
			labelAdapterType.Text = Translator.GetString(GetType(), "labelAdapterType");

			comboAdapterType.Translate();
			checkFlatImageFile.Text = Translator.GetString(typeof(AdvancedPropertiesControl), "checkFlatImageFile");
			checkSeparateVolumeFiles.Text = Translator.GetString(typeof(AdvancedPropertiesControl), "checkSeparateVolumeFiles");
			checkInstallVmTools.Text = Translator.GetString(typeof(AdvancedPropertiesControl), "checkInstallVmTools");
			checkCreateVmDescriptor.Text = Translator.GetString(typeof(AdvancedPropertiesControl), "checkCreateVmDescriptor");
			buttonEditVmSettings.Text = Translator.GetString(typeof(AdvancedPropertiesControl), "buttonEditVmSettings");
			checkBadSectors.Text = Translator.GetString(typeof(AdvancedPropertiesControl), "checkBadSectors");

			ToolTipManager.SetToolTip(comboAdapterType, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "comboAdapterType")));

			// we can set default summary notes here, because we know we aren't go to the same step again
			WizardCache.Task.VmOptions.Notes = string.Format(
				Translator.GetString("BatchMigrationToolControl_defaultNotes"), Assembly.GetExecutingAssembly().GetName().Version);
		}

		#endregion

		/// <summary>
		/// Keeps the VM settings button enabled only while descriptor creation is checked.
		/// </summary>
		private void onCreateVmChanged(object sender, System.EventArgs e)
		{
			if (checkCreateVmDescriptor.Checked)
			{
				buttonEditVmSettings.Enabled = true;
			}
			else
			{
				buttonEditVmSettings.Enabled = false;
			}
		}

		private void OnHelpClicked(object sender, System.EventArgs e)
		{
			BalloonTip tip = new BalloonTip(this.buttonHelp, "SetupFolders");
			tip.Show(true);
		}

		protected void OnVmSettingsClick(object sender, System.EventArgs e)
		{
			VirtualMachinePropertiesForm form = new VirtualMachinePropertiesForm(true);
			form.Initialize();
			form.SetData(WizardCache.Task);
			form.Active = Active;
			// The task's options are replaced only on OK; any other result leaves them unchanged.
			if (form.ShowDialog() == DialogResult.OK)
			{
				VmOptions options = new VmOptions();
				form.GetData(ref options);
				WizardCache.Task.VmOptions = options;
			}
		}

		/// <summary>
		/// Uses source disks do find item which can be selected there
		/// </summary>
		private void UpdateAdapterCombo()
		{
			// Example: a source with a Windows 2000 disk and a 64-bit disk gives {Lsi, Ide}, so
			// neither adapter is offered. The version test comes first, so a 64-bit Windows 2003
			// disk excludes only Lsi. The list can hold duplicates when several disks match.
			var excludedAdapters = new List<AdapterType>();

			// With no source server or no OS disks, nothing is excluded.
			if (WizardCache.Task.SourceServer != null && WizardCache.Task.SourceServer.DisksWithOs != null && WizardCache.Task.SourceServer.DisksWithOs.Count > 0)
			{
				foreach (LogicalDisk disk in WizardCache.Task.SourceServer.DisksWithOs)
				{
					if (disk.OsInfo.Version == OsVersion.Win2K || disk.OsInfo.Version == OsVersion.Win2K3)
					{
						excludedAdapters.Add(AdapterType.Lsi);
					}
					else if (disk.OsInfo.OsArchitecture == OsArchitecture.x64)
					{
						excludedAdapters.Add(AdapterType.Ide);
					}
				}
			}
			ComboBoxManager.PopulateAdapterCombo(comboAdapterType, WizardCache.Task.X2VMigrationOptions.VmType, excludedAdapters);
			comboAdapterType.Translate();
		}

		public override void UpdateContent()
		{
			UpdateAdapterCombo();

			// The HAL check runs before the grid reads SourceServer.HalType.
			WizardCache.Task.CheckHalType();
			migrationOptionsGridControl.SourceHalType = WizardCache.Task.SourceServer.HalType;
			migrationOptionsGridControl.TargetVmType = WizardCache.Task.X2VMigrationOptions.VmType;

			migrationOptionsGridControl.PhysicalDisks = WizardCache.Task.SourceServer.PhysicalDisks;

			// The grid is shown only when the task has disks for OS migration.
			if (WizardCache.Task.HasDisksForOsMigration)
			{
				migrationOptionsGridControl.Visible = true;
			}
			else
			{
				migrationOptionsGridControl.Visible = false;
			}

			// advanced source options
			checkBadSectors.Checked = WizardCache.Task.BadsectorsSkip;

			// VM options
			checkInstallVmTools.Checked = WizardCache.Task.InstallVmwareTools;
			checkCreateVmDescriptor.Checked = WizardCache.Task.CreateVm;

			// ESX or VMFS targets force a flat image, lock that box and turn on separate volume
			// files. A network shared folder only re-enables the flat option. Any other target
			// keeps the earlier state.
			if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer
				|| WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer
				|| (WizardCache.Task.X2VMigrationOptions.VmType == VmType.VMFS))
			{
				checkFlatImageFile.Checked = true;
				checkFlatImageFile.Enabled = false;
				checkSeparateVolumeFiles.Enabled = true;
				checkSeparateVolumeFiles.Checked = true;
				checkInstallVmTools.Enabled = true;
				checkBadSectors.Enabled = true;
			}
			else if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
			{
				checkFlatImageFile.Enabled = true;
			}
			// The base update runs last, after this step's controls hold the task's values.
			base.UpdateContent();
		}

		public override void UpdateUI()
		{
			// Next is always enabled, since this step does no validation.
			WizardCache.Buttons.Next.Enabled = true;
		}

		public override bool TryToSkip()
		{
			// This step is never skipped.
			return false;
		}

		public override void NextAction()
		{
			// Example: the flat box is unchecked while a disk is set to shrink. A Yes to the tip
			// clears the resize-down and keeps sparse; any other answer turns flat back on.
			if (!checkFlatImageFile.Checked && gridControl.HasResizeDown())
			{
				if (TipForm.ShowTip("FlatToSparseIfResizeDown", true) == DialogResult.Yes)
				{
					gridControl.ResetResizeDown();
					checkFlatImageFile.Checked = false;
				}
				else
				{
					checkFlatImageFile.Checked = true;
				}
			}

			// The grid's edits are flushed before its PhysicalDisks are read below.
			migrationOptionsGridControl.UpdateDataSource();
			// Storing the choice in the shared grid lets InitChildControls restore it on the next
			// run of this step.
			gridControl.ImageIsFlat = checkFlatImageFile.Checked;
			WizardCache.Task.FlatTargetFile = gridControl.ImageIsFlat;
			// The cast assumes the combo holds an AdapterType value.
			WizardCache.Task.X2VMigrationOptions.AdapterType = (AdapterType)comboAdapterType.Value;
			WizardCache.Task.SourceServer.PhysicalDisks = migrationOptionsGridControl.PhysicalDisks;
			WizardCache.Task.SeparateImageFiles = checkSeparateVolumeFiles.Checked;
			WizardCache.Task.CreateVm = checkCreateVmDescriptor.Checked;
			WizardCache.Task.BadsectorsSkip = checkBadSectors.Checked;
			WizardCache.Task.InstallVmwareTools = checkInstallVmTools.Checked;
		}
	}
}

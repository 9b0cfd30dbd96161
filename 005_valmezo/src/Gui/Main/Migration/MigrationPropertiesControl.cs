/*
 * A WinForms user control for editing a MigrationTask. The top panel holds the source banner and
 * disk grid; the bottom panel holds target VM type, host list, folder, VM name, transfer mode and
 * task profile. SetData pushes a task into the controls with manualEdit cleared so the change
 * handlers stay quiet, and GetData writes the controls back into the same task object. Dropping a
 * computer on the source banner runs a login check and an inquiry on a BackgroundWorker, and its
 * completion handler round-trips GetData and SetData. Changes to VM type or host entry go through
 * ProcessESXChanged, which recomputes task.TargetType and resets target defaults.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Dravelin.Valmezo.Client.Common.Objects.PE;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Gui.Main.Preferences;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Helpers;
using Dravelin.Valmezo.Client.Tools.Implements;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.ArcInfo;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration
{
	/// <summary>
	/// Handlers that read task assume SetData has already supplied a non-null one. Until then,
	/// manualEdit is false, so OnVmTypeChanged and OnESXChanged return without touching it.
	/// </summary>
	internal class MigrationPropertiesControl : InvUserControl
	{
		private System.ComponentModel.IContainer components;

		private ServerBannerControl bannerSourceServer;
		private Dravelin.SharedGui.Forms.InvLabel labelSourceDisks;
		private Dravelin.Valmezo.Client.Gui.Misc.Controls.DisksGridControl disksGridControl;
		private ServerBannerControl bannerTargetServer;
		private Dravelin.SharedGui.Forms.InvLabel labelTargetFile;
		private Dravelin.SharedGui.Forms.InvButton buttonBrowse;
		private Dravelin.SharedGui.Forms.InvTextBox textTargetFile;
		protected Dravelin.SharedGui.Forms.InvPanel panelButtons;
		private Dravelin.SharedGui.Forms.InvPanel panelSourceServer;
		private Dravelin.SharedGui.Forms.InvPanel panelTargetServer;
		protected Dravelin.SharedGui.Forms.InvButton buttonAdvanced;
		private Dravelin.SharedGui.Forms.InvLabel labelTarget;
		private Dravelin.SharedGui.Forms.InvComboBox comboVmType;
		private Dravelin.SharedGui.Forms.InvLabel labelVmType;
		private Dravelin.SharedGui.Forms.InvComboBox comboBoxESXList;
		private Dravelin.SharedGui.Forms.InvLabel labelTargetVMName;
		private Dravelin.SharedGui.Forms.InvTextBox textTargetVMName;
		private Dravelin.SharedGui.Forms.InvButton buttonApplyTaskProfile;
		private Dravelin.SharedGui.Forms.InvComboBox comboBoxTaskProfiles;
		private Dravelin.SharedGui.Forms.InvLabel labelUseTaskProfile;
		private Dravelin.SharedGui.Forms.InvComboBox comboCaptureByFile;
		private Dravelin.SharedGui.Forms.InvLabel labelByFile;
		
		/// <summary>
		/// Vertical gap kept between the disk grid's bottom edge and the source panel's bottom
		/// edge, measured once in InitChildControls.
		/// </summary>
		private int gridPaddingBottom;

		/// <summary>
		/// The task being edited. GetData mutates this object in place and returns the same
		/// reference.
		/// </summary>
		protected MigrationTask task = null;
		/// <summary>
		/// Cleared at the start of SetData and set again at its end; OnVmTypeChanged and
		/// OnESXChanged check it so that combo changes made while loading are not treated as user
		/// edits.
		/// </summary>
		private bool manualEdit = false; // флаг, указыающи, кому принадлежит манипуляция с полем ESX
		/// <summary>
		/// Backing value for Active; starts true, so the setter does nothing until it is first
		/// given false.
		/// </summary>
		private bool active = true;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}


		#region Component Designer generated code

		/// <summary>
		/// The panels are all docked Top, and the last one added docks first, so panelSourceServer
		/// sits at y 0, panelTargetServer at 215 and panelButtons at 362, matching the locations
		/// set here.
		/// </summary>
		private void InitializeComponent()
		{
			this.textTargetVMName = new Dravelin.SharedGui.Forms.InvTextBox();
			this.panelSourceServer = new Dravelin.SharedGui.Forms.InvPanel();
			this.disksGridControl = new Dravelin.Valmezo.Client.Gui.Misc.Controls.DisksGridControl();
			this.labelSourceDisks = new Dravelin.SharedGui.Forms.InvLabel();
			this.bannerSourceServer = new ServerBannerControl();
			this.bannerTargetServer = new ServerBannerControl();
			this.panelTargetServer = new Dravelin.SharedGui.Forms.InvPanel();
			this.comboCaptureByFile = new Dravelin.SharedGui.Forms.InvComboBox();
			this.labelByFile = new Dravelin.SharedGui.Forms.InvLabel();
			this.buttonApplyTaskProfile = new Dravelin.SharedGui.Forms.InvButton();
			this.comboBoxTaskProfiles = new Dravelin.SharedGui.Forms.InvComboBox();
			this.labelUseTaskProfile = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelTargetVMName = new Dravelin.SharedGui.Forms.InvLabel();
			this.comboBoxESXList = new Dravelin.SharedGui.Forms.InvComboBox();
			this.comboVmType = new Dravelin.SharedGui.Forms.InvComboBox();
			this.labelVmType = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelTarget = new Dravelin.SharedGui.Forms.InvLabel();
			this.buttonBrowse = new Dravelin.SharedGui.Forms.InvButton();
			this.textTargetFile = new Dravelin.SharedGui.Forms.InvTextBox();
			this.labelTargetFile = new Dravelin.SharedGui.Forms.InvLabel();
			this.buttonAdvanced = new Dravelin.SharedGui.Forms.InvButton();
			this.panelButtons = new Dravelin.SharedGui.Forms.InvPanel();
			((System.ComponentModel.ISupportInitialize)(this.textTargetVMName)).BeginInit();
			this.panelSourceServer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.disksGridControl)).BeginInit();
			this.panelTargetServer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboCaptureByFile)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxTaskProfiles)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxESXList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboVmType)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textTargetFile)).BeginInit();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// textTargetVMName
			// 
			this.textTargetVMName.Location = new System.Drawing.Point(10, 74);
			this.textTargetVMName.Name = "textTargetVMName";
			this.textTargetVMName.Size = new System.Drawing.Size(300, 21);
			this.textTargetVMName.TabIndex = 10;
			// 
			// panelSourceServer
			// 
			this.panelSourceServer.Controls.Add(this.disksGridControl);
			this.panelSourceServer.Controls.Add(this.labelSourceDisks);
			this.panelSourceServer.Controls.Add(this.bannerSourceServer);
			this.panelSourceServer.Controls.Add(this.bannerTargetServer);
			this.panelSourceServer.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelSourceServer.Location = new System.Drawing.Point(0, 0);
			this.panelSourceServer.MinimumSize = new System.Drawing.Size(630, 0);
			this.panelSourceServer.Name = "panelSourceServer";
			this.panelSourceServer.Size = new System.Drawing.Size(680, 215);
			this.panelSourceServer.TabIndex = 0;
			// 
			// disksGridControl
			// 
			this.disksGridControl.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                | System.Windows.Forms.AnchorStyles.Right));
			this.disksGridControl.Location = new System.Drawing.Point(10, 110);
			this.disksGridControl.Name = "disksGridControl";
			this.disksGridControl.Size = new System.Drawing.Size(660, 100);
			this.disksGridControl.TabIndex = 2;
			// 
			// labelSourceDisks
			// 
			this.labelSourceDisks.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                | System.Windows.Forms.AnchorStyles.Right));
			this.labelSourceDisks.Location = new System.Drawing.Point(10, 90);
			this.labelSourceDisks.Name = "labelSourceDisks";
			this.labelSourceDisks.Size = new System.Drawing.Size(592, 14);
			this.labelSourceDisks.TabIndex = 1;
			this.labelSourceDisks.Text = "labelSourceDisks";
			// 
			// bannerSourceServer
			// 
			this.bannerSourceServer.Location = new System.Drawing.Point(10, 10);
			this.bannerSourceServer.Name = "bannerSourceServer";
			this.bannerSourceServer.Size = new System.Drawing.Size(300, 75);
			this.bannerSourceServer.TabIndex = 0;
			this.bannerSourceServer.TabStop = false;
			// 
			// bannerTargetServer
			// 
			this.bannerTargetServer.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.bannerTargetServer.Location = new System.Drawing.Point(345, 10);
			this.bannerTargetServer.Name = "bannerTargetServer";
			this.bannerTargetServer.BannerType = ServerBannerControl.ServerBannerType.Target;
			this.bannerTargetServer.Size = new System.Drawing.Size(300, 75);
			this.bannerTargetServer.TabIndex = 0;
			this.bannerTargetServer.TabStop = false;
			// 
			// panelTargetServer
			// 
			this.panelTargetServer.Controls.Add(this.comboCaptureByFile);
			this.panelTargetServer.Controls.Add(this.labelByFile);
			this.panelTargetServer.Controls.Add(this.buttonApplyTaskProfile);
			this.panelTargetServer.Controls.Add(this.comboBoxTaskProfiles);
			this.panelTargetServer.Controls.Add(this.labelUseTaskProfile);
			this.panelTargetServer.Controls.Add(this.labelTargetVMName);
			this.panelTargetServer.Controls.Add(this.textTargetVMName);
			this.panelTargetServer.Controls.Add(this.comboBoxESXList);
			this.panelTargetServer.Controls.Add(this.comboVmType);
			this.panelTargetServer.Controls.Add(this.labelVmType);
			this.panelTargetServer.Controls.Add(this.labelTarget);
			this.panelTargetServer.Controls.Add(this.buttonBrowse);
			this.panelTargetServer.Controls.Add(this.textTargetFile);
			this.panelTargetServer.Controls.Add(this.labelTargetFile);
			this.panelTargetServer.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTargetServer.Location = new System.Drawing.Point(0, 215);
			this.panelTargetServer.MinimumSize = new System.Drawing.Size(630, 0);
			this.panelTargetServer.Name = "panelTargetServer";
			this.panelTargetServer.Size = new System.Drawing.Size(680, 147);
			this.panelTargetServer.TabIndex = 1;
			// 
			// comboCaptureByFile
			// 
			this.comboCaptureByFile.Location = new System.Drawing.Point(10, 120);
			this.comboCaptureByFile.Name = "comboCaptureByFile";
			this.comboCaptureByFile.Size = new System.Drawing.Size(300, 21);
			this.comboCaptureByFile.TabIndex = 13;
			this.comboCaptureByFile.Text = "invComboBox1";
			// 
			// labelByFile
			// 
			this.labelByFile.Location = new System.Drawing.Point(10, 104);
			this.labelByFile.Name = "labelByFile";
			this.labelByFile.Size = new System.Drawing.Size(300, 15);
			this.labelByFile.TabIndex = 16;
			this.labelByFile.Text = "invLabel1";
			// 
			// buttonApplyTaskProfile
			// 
			this.buttonApplyTaskProfile.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top)
                                | System.Windows.Forms.AnchorStyles.Right));
			this.buttonApplyTaskProfile.Location = new System.Drawing.Point(570, 118);
			this.buttonApplyTaskProfile.Name = "buttonApplyTaskProfile";
			this.buttonApplyTaskProfile.Size = new System.Drawing.Size(100, 22);
			this.buttonApplyTaskProfile.TabIndex = 15;
			this.buttonApplyTaskProfile.Text = "buttonApplyTaskProfile";
			// 
			// comboBoxTaskProfiles
			// 
			this.comboBoxTaskProfiles.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxTaskProfiles.Location = new System.Drawing.Point(345, 120);
			this.comboBoxTaskProfiles.Name = "comboBoxTaskProfiles";
			this.comboBoxTaskProfiles.Size = new System.Drawing.Size(222, 21);
			this.comboBoxTaskProfiles.TabIndex = 14;
			this.comboBoxTaskProfiles.Text = "comboBoxTaskProfiles";
			// 
			// labelUseTaskProfile
			// 
			this.labelUseTaskProfile.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelUseTaskProfile.Location = new System.Drawing.Point(345, 104);
			this.labelUseTaskProfile.Name = "labelUseTaskProfile";
			this.labelUseTaskProfile.Size = new System.Drawing.Size(190, 15);
			this.labelUseTaskProfile.TabIndex = 13;
			this.labelUseTaskProfile.Text = "labelUseTaskProfile";
			// 
			// labelTargetVMName
			// 
			this.labelTargetVMName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
			this.labelTargetVMName.Location = new System.Drawing.Point(10, 59);
			this.labelTargetVMName.Name = "labelTargetVMName";
			this.labelTargetVMName.Size = new System.Drawing.Size(300, 14);
			this.labelTargetVMName.TabIndex = 11;
			this.labelTargetVMName.Text = "labelTargetVMName";
			// 
			// comboBoxESXList
			// 
			this.comboBoxESXList.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxESXList.Location = new System.Drawing.Point(345, 28);
			this.comboBoxESXList.Name = "comboBoxESXList";
			this.comboBoxESXList.Size = new System.Drawing.Size(328, 21);
			this.comboBoxESXList.TabIndex = 9;
			// 
			// comboVmType
			// 
			this.comboVmType.Location = new System.Drawing.Point(10, 28);
			this.comboVmType.Name = "comboVmType";
			this.comboVmType.Size = new System.Drawing.Size(300, 21);
			this.comboVmType.TabIndex = 8;
			this.comboVmType.Text = "comboVmType";
			// 
			// labelVmType
			// 
			this.labelVmType.Location = new System.Drawing.Point(10, 12);
			this.labelVmType.Name = "labelVmType";
			this.labelVmType.Size = new System.Drawing.Size(300, 15);
			this.labelVmType.TabIndex = 7;
			this.labelVmType.Text = "labelVmType";
			// 
			// labelTarget
			// 
			this.labelTarget.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelTarget.Location = new System.Drawing.Point(345, 12);
			this.labelTarget.Name = "labelTarget";
			this.labelTarget.Size = new System.Drawing.Size(300, 14);
			this.labelTarget.TabIndex = 4;
			this.labelTarget.Text = "labelTarget";
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top)
                                | System.Windows.Forms.AnchorStyles.Right));
			this.buttonBrowse.Location = new System.Drawing.Point(570, 72);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(100, 22);
			this.buttonBrowse.TabIndex = 12;
			this.buttonBrowse.Text = "buttonBrowse";
			// 
			// textTargetFile
			// 
			this.textTargetFile.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textTargetFile.Location = new System.Drawing.Point(345, 74);
			this.textTargetFile.Name = "textTargetFile";
			this.textTargetFile.Size = new System.Drawing.Size(222, 21);
			this.textTargetFile.TabIndex = 11;
			// 
			// labelTargetFile
			// 
			this.labelTargetFile.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelTargetFile.Location = new System.Drawing.Point(345, 59);
			this.labelTargetFile.Name = "labelTargetFile";
			this.labelTargetFile.Size = new System.Drawing.Size(190, 14);
			this.labelTargetFile.TabIndex = 1;
			this.labelTargetFile.Text = "labelTargetFile";
			// 
			// buttonAdvanced
			// 
			this.buttonAdvanced.Location = new System.Drawing.Point(10, 8);
			this.buttonAdvanced.Name = "buttonAdvanced";
			this.buttonAdvanced.Size = new System.Drawing.Size(100, 22);
			this.buttonAdvanced.TabIndex = 16;
			this.buttonAdvanced.Text = "buttonAdvanced";
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.buttonAdvanced);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelButtons.Location = new System.Drawing.Point(0, 362);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(680, 39);
			this.panelButtons.TabIndex = 2;
			// 
			// MigrationPropertiesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelTargetServer);
			this.Controls.Add(this.panelSourceServer);
			this.MinimumSize = new System.Drawing.Size(680, 401);
			this.Name = "MigrationPropertiesControl";
			this.Size = new System.Drawing.Size(680, 401);
			((System.ComponentModel.ISupportInitialize)(this.textTargetVMName)).EndInit();
			this.panelSourceServer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.disksGridControl)).EndInit();
			this.panelTargetServer.ResumeLayout(false);
			this.panelTargetServer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboCaptureByFile)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxTaskProfiles)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxESXList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboVmType)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textTargetFile)).EndInit();
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Given two empty entries by InitializeData; the comments there mark them as capture file
		/// and capture block.
		/// </summary>
		protected ArrayList fileValues = new ArrayList();

		/// <summary>
		/// Only builds the designer controls and seeds fileValues; InitChildControls, TuneControl
		/// and InitEventHandlers are not called from here.
		/// </summary>
		public MigrationPropertiesControl()
		{
			InitializeComponent();
			InitializeData();
		}

		#region InvUserControl Members

		/// <summary>
		/// Builds a list of VmType values from the product activator's flags and hands it to the
		/// combo helper; how that helper applies the list to the combo is decided there.
		/// </summary>
		protected override void InitChildControls()
		{
			bannerSourceServer.Initialize();
			disksGridControl.Initialize();

			ValmezoActivator har = (ValmezoActivator) InvApplication.ProductActivator;
			System.Collections.Generic.List<Enum> availableVmTypes = new System.Collections.Generic.List<Enum>();
			
			// When Xen is enabled, the else branch below shows these two controls again, so they
			// stay hidden only when both ESX and Xen are off.
			if (!har.EsxEnabled)
			{
				labelTarget.Visible = false;
                comboBoxESXList.Visible = false;
				availableVmTypes.Add(VmType.File);
			}

			if (!har.XenEnabled)
			{
				availableVmTypes.Add(VmType.XenUnmanaged);
			} else
			{
				labelTarget.Visible = true;
				comboBoxESXList.Visible = true;
			}
			
			// With PerSocketEnabled, five more values join the list, so the list ranges from zero
			// to seven entries.
			if (har.PerSocketEnabled)
			{
				availableVmTypes.Add(VmType.Lab);
				availableVmTypes.Add(VmType.Rpx);
				availableVmTypes.Add(VmType.VMFS);
				availableVmTypes.Add(VmType.VirtualAppliance);
                availableVmTypes.Add(VmType.CloudLab);
			}

			// comboVmType has to be filled here, before PopulateESXCombo reads its Value as a
			// VmType just below.
			ComboBoxManager.PopulateUltraComboEditor(this.comboVmType, typeof(VmType), availableVmTypes);

			// The handler is attached before CustomInitialize, so a height change during that call
			// already reaches OnDisksGridHeightChanged.
			this.disksGridControl.HeightChanged += this.OnDisksGridHeightChanged;
			disksGridControl.CustomInitialize();

			// With the designer sizes, this is 215 minus (110 + 100), which gives 5 pixels.
			gridPaddingBottom = this.panelSourceServer.Height - this.disksGridControl.Bottom;

			bannerTargetServer.Initialize();

			// customise esx for esx only
			ComboBoxManager.PopulateESXCombo(comboBoxESXList, (VmType) comboVmType.Value);

            // populate target capture type select comboBox
            ComboBoxManager.PopulateUltraComboEditor(comboCaptureByFile, typeof(MigrationTask.TransferMode));
		}

		/// <summary>
		/// AutoScrollMinSize width 520 makes a horizontal scroll bar appear once the control is
		/// narrower than 520 pixels; AllowDrop on both banners is what lets the drag handlers fire,
		/// and the Active setter toggles it later.
		/// </summary>
		protected override void TuneControl()
		{
			AutoScroll = true;
			AutoScrollMinSize = new System.Drawing.Size(520, 0);

			bannerSourceServer.AllowDrop = true;
			bannerTargetServer.AllowDrop = true;
		}

		protected override void InitEventHandlers()
		{
			buttonBrowse.Click += this.OnBrowseClicked;
			buttonAdvanced.Click += this.OnAdvancedClicked;

			comboVmType.ValueChanged += new EventHandler(this.OnVmTypeChanged);
            comboBoxESXList.ValueChanged += new EventHandler(this.OnESXChanged);
			comboBoxESXList.BeforeDropDown += new CancelEventHandler(this.onESXClick);

			this.bannerSourceServer.DragOver += OnServerDragOver;
			this.bannerSourceServer.DragDrop += this.OnServerDragDrop;

			this.bannerTargetServer.DragOver += OnServerDragOver;
			this.bannerTargetServer.DragDrop += this.OnServerDragDrop;
			buttonApplyTaskProfile.Click += OnButtonApplyTaskProfileClick;
			comboBoxTaskProfiles.SelectionChanged += OnComboBoxTaskProfilesSelectionChanged;
			// The subscription comes before Load, so any notification raised while loading reaches
			// OnTaskProfilesChanged and fills the profile combo.
			TaskProfilesStorageManager.TaskProfilesStorage.TaskProfilesChanged += OnTaskProfilesChanged;
			TaskProfilesStorageManager.TaskProfilesStorage.Load();
			
			// perform relocating buttons when panel inside IVControl is resized

			panelSourceServer.SizeChanged += this.RedrawBannersWidth;
			// Both resize handlers split the panel width into two columns; see RedrawBannersWidth
			// and RedrawTargetControls.
			panelTargetServer.SizeChanged += this.RedrawTargetControls;

			this.disksGridControl.ResizeDownSelected += this.onResizeDownSelected;
		}

		/// <summary>
		/// Makes the section labels bold with the shared font after the base styling has been
		/// applied.
		/// </summary>
		public override void ApplyStyle()
		{
			base.ApplyStyle();

			labelVmType.Font = GuiResources.HmbFont.Bold;
			labelSourceDisks.Font = GuiResources.HmbFont.Bold;
			labelTargetFile.Font = GuiResources.HmbFont.Bold;
			labelTarget.Font = GuiResources.HmbFont.Bold;
			labelTargetVMName.Font = GuiResources.HmbFont.Bold;
			labelUseTaskProfile.Font = GuiResources.HmbFont.Bold;
		    labelByFile.Font = GuiResources.HmbFont.Bold;
		    labelUseTaskProfile.Font = GuiResources.HmbFont.Bold;
		}

		/// <summary>
		/// Label and button texts come from the translator keyed by this type; the two enum combos
		/// translate their own items.
		/// </summary>
		public override void Translate()
		{
			this.labelSourceDisks.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelSourceDisks");
			this.labelTargetFile.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelTargetFile");
			this.labelVmType.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelVmType");
			this.labelTargetVMName.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelTargetVMName");
			this.labelTarget.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelTarget");
		    this.labelByFile.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelByFile");

			this.buttonBrowse.Text = GuiCommonStrings.GetButtonName("Browse");
			this.buttonAdvanced.Text = GuiCommonStrings.GetButtonName("Advanced");

			this.comboVmType.Translate();
		    this.comboCaptureByFile.Translate();

			ToolTipManager.SetToolTip(this.comboVmType, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "comboVmType")));
			ToolTipManager.SetToolTip(this.buttonBrowse, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "Browse")));
			ToolTipManager.SetToolTip(this.buttonAdvanced, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "Advanced")));
			ToolTipManager.SetToolTip(this.textTargetFile, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "textTargetFile")));
			ToolTipManager.SetToolTip(this.comboBoxESXList, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "comboBoxESXList")));
			ToolTipManager.SetToolTip(this.textTargetVMName, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "textTargetVMName")));
		    ToolTipManager.SetToolTip(this.comboCaptureByFile, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "comboCaptureByFile")));
			ToolTipManager.SetToolTip(this.comboBoxTaskProfiles, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "comboBoxTaskProfiles")));
		    this.labelUseTaskProfile.Text = Translator.GetString(typeof (MigrationPropertiesControl), "labelUseTaskProfile");
			this.buttonApplyTaskProfile.Text = GuiCommonStrings.GetButtonName("Apply");
		}
		#endregion



		/// <summary>
		/// Opens the VM properties dialog on the current task. Only on OK is task.VmOptions
		/// replaced by a fresh VmOptions that the dialog fills; a cancel leaves the task untouched.
		/// </summary>
		protected void OnVmSettingsClick(object sender, System.EventArgs e)
		{
			VirtualMachinePropertiesForm vmPropertiesForm = new VirtualMachinePropertiesForm(true);
			vmPropertiesForm.Initialize();
			vmPropertiesForm.SetData(task);
			vmPropertiesForm.Active = Active;
			if (vmPropertiesForm.ShowDialog() == DialogResult.OK)
			{
				VmOptions newOptions = new VmOptions();
				vmPropertiesForm.GetData(ref newOptions);
				task.VmOptions = newOptions;
			}
		}

		public void ShowSourceServerBalloon()
		{
			Dravelin.SharedGui.Forms.Specialized.Tips.BalloonTip tip = new Dravelin.SharedGui.Forms.Specialized.Tips.BalloonTip(bannerSourceServer, "SourceServer");
			// Both coordinates come from the banner height; with the designer height of 75,
			// integer division gives the point (37, 37).
			tip.Show(new System.Drawing.Point(bannerSourceServer.Height / 2, bannerSourceServer.Height / 2));
		}

		// show tip after source and/or target machine were droped
		protected virtual DialogResult ShowTipOnDropCompleted()
		{
			// DragDropWorkCompleted calls this after a successful drop and discards the result, so
			// an override can only show something, not stop the update.
			return DialogResult.OK;
		}

		#region BackgroundWorker
		private BackgroundWorker backgroundWorker;

		/// <summary>
		/// Created on first use, with its handlers attached once. BackgroundWorker throws
		/// InvalidOperationException if RunWorkerAsync is called while it is busy, so a new drop
		/// needs the previous one to have completed.
		/// </summary>
		private BackgroundWorker BackgroundWorker
		{
			get
			{
				if (this.backgroundWorker == null)
				{
					this.backgroundWorker = new BackgroundWorker();
					this.backgroundWorker.DoWork += this.DoDragDropWork;
					this.backgroundWorker.RunWorkerCompleted += this.DragDropWorkCompleted;
				}
				return this.backgroundWorker;
			}
		}

		/// <summary>
		/// Runs on a worker thread with the cloned computer as argument. repeat starts at 1 and is
		/// decremented at the end of each pass, so there are at most two passes. A failure on the
		/// first pass clears the login for a retry, unless AlwaysAskCredentials is set or a prompt
		/// was already shown. Example: default profile credentials fail on pass one, so the login
		/// is cleared; on pass two the profile is skipped and the user is prompted; if that login
		/// also fails, the error is shown and the loop ends.
		/// </summary>
		private void DoDragDropWork(object sender, DoWorkEventArgs e)
		{
			InvComputer computer = (InvComputer)e.Argument;

			int repeat = 1;
			bool haveDefaultLogin = false;
			bool loginAsked = false;

			do
			{
				// Local computers, and computers that already carry a cached login, go straight to
				// the check.
				if (!computer.Local && computer.CachedLogin == null)
				{
					// firstly try cashed login from upper layer
					if (!UserSettings.Current.AlwaysAskCredentials && !haveDefaultLogin)
					{
						// The stored default profile is tried at most once per drop, because
						// haveDefaultLogin blocks a second attempt on the retry pass.
						InvUserProfile profile = MainForm.GetDefaultUserProfile();
						if (profile != null)
						{
							computer.CachedLogin = new InvLogin(profile.Name, profile.Password);
							haveDefaultLogin = true;
						}
					}

					if (computer.CachedLogin == null)
					{
						// then ask for password
						LoginHelper.AskLoginHandler askLoginFunc = LoginHelper.AskLogin;
						DialogResult dr;
						// From the worker thread InvokeRequired is true, so the prompt is
						// marshalled to the UI thread and its DialogResult is returned through
						// Invoke.
						if (InvokeRequired)
							dr = (DialogResult) Invoke(askLoginFunc, new object[] {computer});
						else
							dr = askLoginFunc(computer);
						if (dr != DialogResult.OK)
						{
							// Setting e.Cancel makes RunWorkerCompletedEventArgs.Cancelled true,
							// so the completion handler skips the update; repeat 0 ends the loop
							// after the decrement.
							e.Cancel = true;
							repeat = 0;
						}
						loginAsked = true;
					}
				}

				if (!e.Cancel)
				{
					try
					{
						// check login
						RemoteConnection.CheckLogin(computer, computer.CachedLogin);
						// perform arcinfo
						string xmlFromArcinfo = new ArcinfoBackgroundTask(null).GetArcInfo(computer);
						// A null inquiry result is turned into an exception so that it takes the
						// same retry or error path as a failed login check.
						if (xmlFromArcinfo == null)
						{
							throw new InvToolException(100);
						}
						// The same XML fills in the computer's own description and the task's IP,
						// RAM and CPU data.
						ArcInfoParser.ParseArcInfo(computer, xmlFromArcinfo);
						ArcInfoParser.ParseIpInfo(task, xmlFromArcinfo);
						ArcInfoParser.ParseRamInfo(task, computer, xmlFromArcinfo);
						ArcInfoParser.ParseCpuInfo(task, computer, xmlFromArcinfo);
						// try to get version os os
						ComputerResourcesTaker.GetOsVersions(computer);
						// return result computer
						e.Result = computer;
						// Success: after the decrement repeat is -1, which ends the loop.
						repeat = 0;
					}
					catch (Exception ex)
					{
						// When the user always wants to be asked, there is no automatic retry and
						// the error is shown at once.
						if (UserSettings.Current.AlwaysAskCredentials)
						{
							Log.Error(ex);
							InvMessageBox.ShowError(this, ex.Message);
							repeat = 0;
						}
						// try again with asking another one login
						else if (repeat > 0 && !loginAsked)
						{
							// Clearing the login makes the next pass resolve credentials again
							// through the profile or a prompt.
							computer.CachedLogin = null;
						}
						else
						{
							Log.Error(ex);
							InvMessageBox.ShowError(this, ex.Message);
							repeat = 0;
						}
					}
				}
				repeat--;
			} while (repeat >= 0);
		}

		/// <summary>
		/// Runs on the UI thread. The cursor and input block are cleared first so they are reset on
		/// every outcome, including cancel and error.
		/// </summary>
		private void DragDropWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			WaitCursor = false;
            
			BlockInput = false;
			// Exceptions from the login check and the inquiry are caught inside DoDragDropWork, so
			// e.Error only carries ones raised outside that try, such as from the login prompt.
			if (e.Error == null)
			{
				if (!e.Cancelled)
				{
					InvComputer computer = e.Result as InvComputer;
					if (computer != null)
					{
						this.bannerSourceServer.Server = computer;
						this.disksGridControl.SourceServer = computer;
						this.disksGridControl.SourceServer.PhysicalDisks = computer.PhysicalDisks;
						// A new source always overwrites the target VM name with the computer's
						// name.
						this.textTargetVMName.Text = computer.Name;
						ShowTipOnDropCompleted();
						// GetData stores the new banner server and disk list into task; SetData
						// then redraws every control from the updated task.
						GetData();
						SetData(task);
					}
				}
			}
			else
			{
				// unhandled error
				if (e.Error is Dravelin.Valmezo.Client.Common.Exceptions.HmbException)
				{
					InvMessageBox.ShowError(this, e.Error.Message);
				}
				else
				{
					// Any error other than HmbException is rethrown here on the UI thread.
					throw e.Error;
				}
			}
		}

		#endregion
		/// <summary>
		/// The setter acts only on a real change and pushes the new state to both panels, the
		/// target controls and the banners' drop permission.
		/// </summary>
		public override bool Active
		{
			get
			{
				return active;
			}
			set
			{
				if (value != active)
				{
					active = value;
					panelSourceServer.Active = active;
					panelTargetServer.Active = active;
					SetTargetServerControls(active);
					bannerSourceServer.AllowDrop = active;
					bannerTargetServer.AllowDrop = active;
				}
			}
		}

		/// <summary>
		/// Enables or disables only the folder box, host combo and browse button. Passing true also
		/// sets the active field to true without updating the panels, so a following Active = true
		/// then does nothing.
		/// </summary>
		public void SetTargetServerControls(bool value)
		{
			textTargetFile.Active = value;
			comboBoxESXList.Active = value;
			buttonBrowse.Active = value;
			if (value)
				active = true;
		}

		/// <summary>
		/// Loads task into the controls with manualEdit false, so combo changes made here do not
		/// trigger target recomputation. A null task only clears the banners, the grid and the
		/// folder text.
		/// </summary>
		public virtual void SetData(MigrationTask data)
		{
			manualEdit = false;
			task = data;
			if (task != null)
			{
				// For a PE source in a recurrent final step, the banner keeps the server it
				// already shows.
				if (!(task.SourceServer is InvComputerPE && task.RecurrentFinalStep))
				{
					bannerSourceServer.Server = task.SourceServer;
				}
				disksGridControl.Task = task;
				disksGridControl.SourceServer = task.SourceServer;
				disksGridControl.ImageIsFlat = task.FlatTargetFile;
				bannerTargetServer.Server = task.TargetServer;
				textTargetFile.Text = task.TargetFolder;
				textTargetVMName.Text = task.TargetVMName;
				// Looks for the combo item whose DataValue equals the task's VmType; if that type
				// is not offered, the first item is selected.
				int i = 0;
				for (; i < comboVmType.Items.Count; i++)
				{
					if ((VmType)comboVmType.Items[i].DataValue == task.X2VMigrationOptions.VmType)
						break;
				}
				if (i < comboVmType.Items.Count)
				{
					comboVmType.SelectedIndex = i;
				}
				else
				{
					comboVmType.SelectedIndex = 0;
				}
				
				comboCaptureByFile.Value = task.TransferModeProperty;

				ComboBoxManager.PopulateESXCombo(comboBoxESXList, (VmType)comboVmType.Value);
				// target VMs data
				if ((task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
					&& ServerStorageManager.ServerStorage.Servers.Count > 0)
				{
					bannerTargetServer.Task = task;
					if (task.EsxServer != null)
						for (int j = 0; j < ServerStorageManager.ServerStorage.ServersByType(task.EsxServer.GetType()).Count; j++)
						{
							if (ServerStorageManager.ServerStorage.ServersByType(task.EsxServer.GetType())[j].Address == task.EsxServer.Address)
							{
								comboBoxESXList.SelectedIndex = j >= comboBoxESXList.Items.Count ? comboBoxESXList.Items.Count - 1 : j;
								break;
							}
							else
								comboBoxESXList.SelectedIndex = 0;
						}
				}
				else
					comboBoxESXList.SelectedIndex = comboBoxESXList.Items.Count - 1;
			}
			else
			{
				bannerSourceServer.Server = null;
				disksGridControl.SourceServer = null;
				bannerTargetServer.Server = null;
				textTargetFile.Text = null;
			}
			
			// The profile combo is matched to the task and the apply button is re-evaluated before
			// manualEdit is turned back on.
			SelectComboBoxCurrentTaskProfile();
			OnComboBoxTaskProfilesSelectionChanged(comboBoxTaskProfiles, null);
			manualEdit = true;
		}

		/// <summary>
		/// Needs task to be set, since it is dereferenced at once. Fields are written back in place
		/// and the same object is returned.
		/// </summary>
		public virtual MigrationTask GetData()
		{
			task.SourceServer = bannerSourceServer.Server;
			if (task.SourceServer != null)
			{
				// Relies on the grid holding a server whenever the banner does; SetData and
				// DragDropWorkCompleted set both together.
				task.SourceServer.PhysicalDisks = disksGridControl.SourceServer.PhysicalDisks;
			}
			task.FillAndSortDisksForMigration();

			// The OR means this can only switch flat images on, never off.
			task.FlatTargetFile = FlatDiskOnlyCanBeUsed() || task.FlatTargetFile;

			// An empty target banner leaves the task's existing TargetServer as it is.
			if (bannerTargetServer.Server != null)
			{
				task.TargetServer = bannerTargetServer.Server;
			}
			task.TargetFolder = textTargetFile.Text;
			task.TargetVMName = textTargetVMName.Text;
			task.X2VMigrationOptions.VmType = (VmType)comboVmType.Value;
			task.TransferModeProperty = (MigrationTask.TransferMode) comboCaptureByFile.Value;
			System.Collections.Generic.List<AdapterType> acceptableAdapters = Valmezo.Client.Helpers.TaskChecker.GetAcceptableAdapters(task);
			// If the current adapter is not acceptable for the task, Bus is preferred, then
			// VMXNET3, then the first acceptable one, and Lsi if the list is empty. Example: the
			// acceptable list is E1000 and VMXNET3 and the current adapter is Lsi, so VMXNET3 is
			// chosen.
			if (!acceptableAdapters.Contains(task.X2VMigrationOptions.AdapterType))
			{
				AdapterType newAdapter = AdapterType.Lsi;
				if (acceptableAdapters.Contains(AdapterType.Bus))
				{
					newAdapter = AdapterType.Bus;
				}
				else if (acceptableAdapters.Contains(AdapterType.VMXNET3))
				{
					newAdapter = AdapterType.VMXNET3;
				}
				else if(acceptableAdapters.Count > 0)
				{
					newAdapter = acceptableAdapters[0];
				}
				task.X2VMigrationOptions.AdapterType = newAdapter;
			}
			return task;
		}

		/// <summary>
		/// True when the grid already wants a flat image, the target is ESX or Xen, or the VM type
		/// is File.
		/// </summary>
		private bool FlatDiskOnlyCanBeUsed()
		{
			return disksGridControl.ImageIsFlat ||
				task.TargetType == MigrationTask.TargetTypeCodes.ESXServer ||
				task.TargetType == MigrationTask.TargetTypeCodes.XENServer ||
				task.X2VMigrationOptions.VmType == VmType.File;
		}

		/// <summary>
		/// The form gets both the task and the disk grid; form.GetData runs only on OK, and its
		/// return value is not used here.
		/// </summary>
		private void ShowAdvancedPropertiesForm()
		{
			AdvancedPropertiesForm form = new AdvancedPropertiesForm();
			form.Initialize();
			form.SetData(task, disksGridControl);
			form.Active = Active;
			if (form.ShowDialog() == DialogResult.OK)
			{
				form.GetData();
			}
		}

		/// <summary>
		/// Check fields of this uc. Autocorrected and shows tips about it, asks for continuing.
		/// </summary>
		/// <returns>false if operation was cancel, true if ok</returns>
		public bool CheckTaskIntegrity()
		{
			// GetData comes first so the checker sees the current control values; the checker gets
			// this control as its owner.
			GetData();
			TaskChecker taskChecker = new TaskChecker(task, this);
			return taskChecker.CheckTask();
		}
		
		#region events

		/// <summary>
		/// Ignored while SetData is loading. A real change is stored in the task and saved as the
		/// user's default VM type, and the host list is rebuilt. File and XenUnmanaged force flat
		/// images; other types select the first host entry. Either way, the target is then
		/// recomputed through OnESXChanged.
		/// </summary>
		private void OnVmTypeChanged(object sender, System.EventArgs e)
		{
			if(!manualEdit)
				return;
			if (comboVmType.Value != null)
			{
				task.X2VMigrationOptions.VmType = (VmType)comboVmType.Value;
				
				// The tip only advises; the Xen type stays selected even when no Xen server is
				// stored.
				if ((VmType)comboVmType.Value == VmType.XenUnmanaged && ServerStorageManager.ServerStorage.ServersByType(typeof(XenServerInfo)).Count < 1)
				{
					Dravelin.SharedGui.Forms.Specialized.Tips.TipForm.ShowTip("XenServerNotAdded");
				}
				
				UserSettings.Current.DefaultVmType = (VmType)comboVmType.Value;
				UserSettings.Current.Save();
				ComboBoxManager.PopulateESXCombo(comboBoxESXList, (VmType)comboVmType.Value);
				if ((VmType)comboVmType.Value == VmType.File || (VmType)comboVmType.Value == VmType.XenUnmanaged)
				{
					task.FlatTargetFile = true;
					OnESXChanged(sender, e);
				}
				else
				{
					comboBoxESXList.SelectedIndex = 0;
					OnESXChanged(sender, e);
				}
			}
		}

		private void OnDisksGridHeightChanged(object sender, System.EventArgs e)
		{
			// Works for both growth and shrink. Example: the grid bottom moves from 210 to 250
			// with a padding of 5 and a panel height of 215, so the offset is 40; the panel
			// becomes 255 and this control 40 taller.
			int offset = this.disksGridControl.Bottom + this.gridPaddingBottom - this.panelSourceServer.Height;
			this.panelSourceServer.Height += offset;
			Height += offset;
		} // grid change its heigth --> source panel recompute his -->  this uc should correctly resize

		/// <summary>
		/// GetData first brings TargetServer and the folder into the task. Network-folder targets
		/// get a share picker prefilled from the target's RemoteName. ESX and Xen targets parse the
		/// address out of the selected host entry and open that server's folder picker. Only
		/// InvException is caught and shown; other exceptions propagate to the caller.
		/// </summary>
		private void OnBrowseClicked(object sender, System.EventArgs e)
		{
			GetData();
			try
			{
				if (task.TargetType != MigrationTask.TargetTypeCodes.ESXServer &&
					task.TargetType != MigrationTask.TargetTypeCodes.XENServer)
				{
					OpenNetworkFolderForm selector = new OpenNetworkFolderForm();
					if (task.TargetServer != null)
					{
						selector.FolderName = task.TargetServer.RemoteName;
					}
					if (selector.ShowDialog() == DialogResult.OK)
					{
						try
						{
							// If building the computer from the chosen server throws, the banner
							// and folder are reset to empty instead.
							bannerTargetServer.Server = new InvComputer(selector.Server);
							textTargetFile.Text = selector.FolderName;
						}
						catch (Exception)
						{
							bannerTargetServer.Server = null;
							textTargetFile.Text = "";
						}
					}
				}
				else
				{
					// The selected index is checked against the count of all stored servers, of
					// every type.
					if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer && comboBoxESXList.SelectedIndex >= 0 && comboBoxESXList.SelectedIndex < ServerStorageManager.ServerStorage.Servers.Count)
					{
						if (ServerStorageManager.ServerStorage.ServersByType(typeof(ServerInfo)).Count == 0)
						{
							// With no ESX server stored, rerunning the VM type handler recomputes
							// the target before returning; it does nothing while manualEdit is
							// false.
							OnVmTypeChanged(this, new EventArgs());
							return;
						}
						// The entry text is split on parentheses and the second piece is used as
						// the address. Example: "Name (X)" splits into "Name ", "X" and "", giving
						// X; text without parentheses gives one piece and a warning.
						if (comboBoxESXList.Value.ToString().Split(new char[] {'(', ')'}).Length > 1)
						{
							ServerInfo newServer = ServerStorageManager.ServerStorage.GetFirstServerByAdress(comboBoxESXList.Value.ToString().Split(new char[] {'(', ')'})[1]);
							if (newServer == null)
							{
								InvMessageBox.ShowWarning(Program.mainForm, Translator.GetString(typeof(MigrationPropertiesControl), "EsxDeleted"));
							}
							else
							{
								OpenEsxFolderForm selector = new OpenEsxFolderForm(newServer, task);
								if (selector.ShowDialog(this) == DialogResult.OK)
								{
									textTargetFile.Text = selector.FileName;
									// The ESX picker also writes its choices into the task; the
									// Xen picker below only sets the folder text.
									selector.GetData(task);
								}
							}
						}
						else
						{
							InvMessageBox.ShowWarning(Program.mainForm, Translator.GetString(typeof(MigrationPropertiesControl), "IpNotFoundInSelection"));
						}
					}

					if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer && comboBoxESXList.SelectedIndex >= 0 && comboBoxESXList.SelectedIndex < ServerStorageManager.ServerStorage.Servers.Count)
					{
						if (ServerStorageManager.ServerStorage.ServersByType(typeof(XenServerInfo)).Count == 0)
						{
							OnVmTypeChanged(this, new EventArgs());
							return;
						}
						if (comboBoxESXList.Value.ToString().Split(new char[] {'(', ')'}).Length > 1)
						{
							ServerInfo newServer = ServerStorageManager.ServerStorage.GetFirstServerByAdress(comboBoxESXList.Value.ToString().Split(new char[] {'(', ')'})[1]);
							if (newServer == null)
							{
								InvMessageBox.ShowWarning(Program.mainForm, Translator.GetString(typeof(MigrationPropertiesControl), "XenDeleted"));
							}
							else
							{
								OpenXenFolderForm selector = new OpenXenFolderForm(newServer, task);
								if (selector.ShowDialog(this) == DialogResult.OK)
								{
									textTargetFile.Text = selector.FileName;
								}
							}
						}
						else
						{
							InvMessageBox.ShowWarning(Program.mainForm, Translator.GetString(typeof (MigrationPropertiesControl), "IpNotFoundInSelection"));
						}
					}
				}
			}
			catch (SharedCore.Common.InvException ex)
			{
				Log.Error(ex);
				InvMessageBox.ShowError(this, ex.Message);
			}
		}

		/// <summary>
		/// The dialog opens only when there is no source yet or the source passes CheckHalType;
		/// afterwards the profile combo is matched to the task's profile again.
		/// </summary>
		private void OnAdvancedClicked(object sender, System.EventArgs e)
		{
			GetData();
			if (task.SourceServer == null || task.CheckHalType())
			{
				ShowAdvancedPropertiesForm();
				SelectComboBoxCurrentTaskProfile();
			}
		}

		/// <summary>
		/// Only InvComputer or InvComputerPE payloads are offered Copy; OnServerDragDrop acts only
		/// when the effect is Copy.
		/// </summary>
		private static void OnServerDragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(InvComputer))
				|| e.Data.GetDataPresent(typeof(InvComputerPE)))
			{
				e.Effect=System.Windows.Forms.DragDropEffects.Copy;
			}
			else
			{
				e.Effect=System.Windows.Forms.DragDropEffects.None;
			}
		}
		/// <summary>
		/// Asks for the InvComputer format first, then the InvComputerPE format, and returns null
		/// when neither is present.
		/// </summary>
		private static InvComputer GetInvComputer(DragEventArgs e)
		{
			InvComputer computer = (InvComputer) e.Data.GetData(typeof(InvComputer));
			if(computer == null)
				computer = (InvComputer) e.Data.GetData(typeof(InvComputerPE));
			return computer;
		}

		private void OnServerDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// data we are working with
			InvComputer computer = GetInvComputer(e);
			if(computer!=null && e.Effect==System.Windows.Forms.DragDropEffects.Copy)
			{
				// The banner that raised the event decides the role; the computer's CanBeTarget or
				// CanBeSource check gates it, and its own message is shown on refusal.
				if(sender==bannerTargetServer)
				{
					if(computer.CanBeTarget())
					{
						SetTargetServer(computer);
					}
					else
					{
						InvMessageBox.ShowError(this, computer.GetTargetErrorMessage());
					}
				}
				else if(sender==bannerSourceServer)
				{
					if(computer.CanBeSource())
					{
						SetSourceServer(computer);
					}
					else
					{
						InvMessageBox.ShowError(this, computer.GetSourceErrorMessage());
					}
				}
			}
		}

		private void OnESXChanged(object sender, System.EventArgs e)
		{
            if (!manualEdit)
                return;
			// An empty selection on a non-empty list falls back to the first entry before the
			// target is recomputed.
			if (comboBoxESXList.Value == null && comboBoxESXList.Items.Count > 0)
			{
					comboBoxESXList.SelectedIndex = 0;
			}
			ProcessESXChanged();
		}

		private void onESXClick(object sender, System.EventArgs e)
		{
			// Runs before the host list drops down. For File, the list is rebuilt unless the
			// stored ServerInfo count equals the item count plus one; for XenUnmanaged, unless the
			// Xen server count equals the item count. Example: 4 items and 5 ServerInfo entries
			// means no rebuild.
			if (((VmType) comboVmType.Value == VmType.File) && ServerStorageManager.ServerStorage.ServersByType(typeof(ServerInfo)).Count != comboBoxESXList.Items.Count + 1)
			{
				ComboBoxManager.PopulateESXCombo(comboBoxESXList, (VmType)comboVmType.Value);
			}
			
			if (((VmType)comboVmType.Value == VmType.XenUnmanaged) && ServerStorageManager.ServerStorage.ServersByType(typeof(XenServerInfo)).Count != comboBoxESXList.Items.Count)
			{
				ComboBoxManager.PopulateESXCombo(comboBoxESXList, (VmType) comboVmType.Value);
			}
		}

		#endregion events

		/// <summary>
		/// Works on the object returned by Clone rather than the dropped instance. Input stays
		/// blocked, with a wait cursor, until DragDropWorkCompleted clears both.
		/// </summary>
		public void SetSourceServer(InvComputer computer)
		{
			computer = (InvComputer) computer.Clone();
			BlockInput = true;
			WaitCursor = true;
			BackgroundWorker.RunWorkerAsync(computer);
		}

		/// <summary>
		/// Puts the clone in the target banner and prefills the folder with its RemoteName plus a
		/// backslash. A Xen VM type is switched to VMFS; otherwise the last host entry is selected.
		/// The target is then recomputed and the browse dialog opened.
		/// </summary>
		public void SetTargetServer(InvComputer computer)
		{
			computer = (InvComputer) computer.Clone();
			bannerTargetServer.Server = computer;
			textTargetFile.Text = computer.RemoteName + @"\";

			if (task.X2VMigrationOptions.VmType == VmType.XenUnmanaged)
			{
				comboVmType.Value = VmType.VMFS;
			}
			else
			{
				comboBoxESXList.SelectedIndex = comboBoxESXList.Items.Count - 1; // select direct access
			}
			
			ProcessESXChanged();
			buttonBrowse.PerformClick();	// обновляем выбор пути для копирования
		}
		
		/// <summary>
		/// Changes only the banner; the folder, VM type and target type are left untouched.
		/// </summary>
		public void SetTargetServerBanner(InvComputer computer)
		{
			computer = (InvComputer) computer.Clone();
			bannerTargetServer.Server = computer;
		}

		private void OnButtonApplyTaskProfileClick(object sender, EventArgs e)
		{
			// The button is enabled only when a profile with a non-null DataValue is selected, so
			// SelectedItem is assumed to be set here.
			TaskProfile taskProfile = comboBoxTaskProfiles.SelectedItem.DataValue as TaskProfile;
			if (taskProfile != null)
			{
				// The task gets its own clone of the profile, so later edits do not reach the
				// stored profile.
				task.TaskProfile = (TaskProfile)taskProfile.Clone();
				TaskProfileChecker.CheckProfile(task);
				Dravelin.SharedGui.Forms.Specialized.Tips.TipForm.ShowTip("ConversionProfileWasApplied");
			}
			else
			{
				Log.InfoFormat(@"Incorrect Task Profile.");
				InvMessageBox.ShowWarning(this, Translator.GetString("MigrationPropertiesControl_IncorrectTaskProfile"));
			}
			// After a successful apply the names match, so this call disables the button.
			OnComboBoxTaskProfilesSelectionChanged(sender, e);
		}

		private void OnComboBoxTaskProfilesSelectionChanged(object sender, EventArgs e)
		{
			if (comboBoxTaskProfiles.SelectedItem != null && comboBoxTaskProfiles.SelectedItem.DataValue != null)
			{
				// Enabled only for a real profile whose name differs from the task's current
				// profile, and only while the control is active.
				buttonApplyTaskProfile.Enabled = !IsEqualsProfiles() && Active;
            }
			else
			{
				buttonApplyTaskProfile.Enabled = false;
			}
		}

		/// <summary>
		/// Perform redrawing target control for locate their good location with any resolution of but not less 800x600
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RedrawTargetControls(object sender, EventArgs e)
		{
			// Splits the width, minus 20 margin and a 10 gap, into two columns. Example: width 680
			// gives 325 and 325; width 681 gives 325 and 326, the extra pixel going right. Folder
			// box and profile combo also leave room for their button plus 10.
			int WIDTH_1 = (panelTargetServer.Width - 20) / 2 - 5;
			int WIDTH_2 = panelTargetServer.Width - 20 - 10 - WIDTH_1;
			comboVmType.Width = WIDTH_1;
			textTargetVMName.Width = WIDTH_1;
			textTargetFile.Width = WIDTH_1 - 10 - buttonBrowse.Width;
			comboBoxTaskProfiles.Width = WIDTH_1 - 10 - buttonApplyTaskProfile.Width;
			comboBoxESXList.Width = WIDTH_2;
            comboCaptureByFile.Width = WIDTH_1;
		}

		/// <summary>
		/// Perform redrawing banners and the grid
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RedrawBannersWidth(object sender, EventArgs e)
		{
			// Same split as the target panel; the grid spans both columns plus the 10 gap. Width
			// 680 gives 325 + 325 + 10 = 660, the grid's designer width.
			int WIDTH_1 = (panelSourceServer.Width - 20) / 2 - 5;
			int WIDTH_2 = panelSourceServer.Width - 20 - 10 - WIDTH_1;
			bannerSourceServer.Width = WIDTH_1;
			bannerTargetServer.Width = WIDTH_2;
			disksGridControl.Width = WIDTH_2 + WIDTH_1 + 10;
		}

		private void onResizeDownSelected()
		{
			// Only block-based transfer triggers the question; on Yes it switches to file-based,
			// and any other answer leaves it as it is.
			if ((MigrationTask.TransferMode) comboCaptureByFile.Value == MigrationTask.TransferMode.BlockBased
				&& DialogResult.Yes == InvMessageBox.ShowQuestion(this, Translator.GetString("MQ_FileBlockBased")))
			{
				comboCaptureByFile.Value = MigrationTask.TransferMode.FileBased;
			}
		}

		private void OnTaskProfilesChanged(System.Collections.Generic.List<TaskProfile> taskProfiles)
		{
			// Index 0 is always a "(None)" entry with null data. Profiles with no name, or named
			// exactly like that entry, are skipped, and the default profile gets a suffix.
			comboBoxTaskProfiles.Items.Clear();
			string strForNull = "(" + Translator.GetString("None") + ")";
			comboBoxTaskProfiles.Items.Add(null, strForNull);
			foreach (TaskProfile taskProfile in taskProfiles)
			{
				if (taskProfile.ProfileName != null && !taskProfile.ProfileName.Equals(strForNull))
				{
					comboBoxTaskProfiles.Items.Add(taskProfile,
						taskProfile.IsDefault ? taskProfile.ProfileName + " (" + Translator.GetString(typeof (MigrationPropertiesControl), "default") + ")" : taskProfile.ProfileName);
				}
			}
			SelectComboBoxCurrentTaskProfile();
		}

		private void ProcessESXChanged()
		{
			// Recomputes task.TargetType from the VM type and host selection, resets target
			// defaults for ESX and Xen, and clears the chosen folder when the target changes.
			MigrationTask.TargetTypeCodes prevType = task.TargetType;
			ServerInfo prevServer = null;

			// The CPU count is reset to 1 on every call, whatever the new target.
			task.VmOptions.CpuCount = 1;
			
			// The previous server is kept only for ESX targets, so the address comparison at the
			// end applies only from ESX to ESX.
			if (prevType == MigrationTask.TargetTypeCodes.ESXServer)
				prevServer = task.EsxServer;
			

            if ((VmType)comboVmType.Value == VmType.XenUnmanaged)
            {
                task.TargetType = MigrationTask.TargetTypeCodes.XENServer;
            }
            else
				if (comboBoxESXList.SelectedIndex < comboBoxESXList.Items.Count - 1 && (VmType)comboVmType.Value == VmType.File)
			{
				task.TargetType = MigrationTask.TargetTypeCodes.ESXServer;
			}
			else
			{
				task.TargetType = MigrationTask.TargetTypeCodes.NetworkSharedFolder;
				bannerTargetServer.Task = null;
			}
			// fill default properties
			if ((task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || task.TargetType == MigrationTask.TargetTypeCodes.XENServer) &&
				0 < comboBoxESXList.Items.Count)
			{
				task.FlatTargetFile = true;
				task.CreateVm = true;
				task.SeparateImageFiles = true;
				task.InstallVmwareTools = true;
				task.BadsectorsSkip = true;
				task.RdmName = null;
				if (task.DisksForMigration != null)
				{
					foreach (LogicalDisk disk in task.DisksForMigration)
					{
						disk.RdmName = null;
					}
				}

				task.SelectDefaultAdapterType();

				if (comboBoxESXList.Value != null
					&& comboBoxESXList.Value.ToString().Split(new char[] {'(', ')'}).Length > 1)
				{
					task.EsxServer = null;
					string ipString = comboBoxESXList.Value.ToString().Split(new char[] {'(', ')'})[1];
					// The loop does not break, so with duplicate addresses the last matching
					// server wins.
					for (int i = 0; i < ServerStorageManager.ServerStorage.Servers.Count; i++)
					{
						if (ServerStorageManager.ServerStorage.Servers[i].Address == ipString)
						{
							task.EsxServer = ServerStorageManager.ServerStorage.Servers[i];
						}
					}
				}
				// With no server found or nothing selected, a non-Xen target falls back to a
				// network folder with no folder chosen.
				if (task.EsxServer == null || comboBoxESXList.Value == null)
				{
					// esx not selected but migrate to file
					// now cancel all esx related stuff and goto file target type
					if ((VmType)comboVmType.Value != VmType.XenUnmanaged)
					{
						task.TargetType = MigrationTask.TargetTypeCodes.NetworkSharedFolder;
						task.TargetFolder = null;
					}
				}
				if (task.X2VMigrationOptions.AdapterType != AdapterType.E1000 
					&& task.X2VMigrationOptions.AdapterType != AdapterType.VMXNET3
					&& (VmType)comboVmType.Value != VmType.XenUnmanaged)
				{
					// to escape in Datastore something like this:
					// HM1.0.217, pass 1 done
					// HM1.0.217, pass 2 done
					// HM1.0.217, pass 3 done
					// Properly shutdown the machine and unmount the volume HM1.0.217/TestMachine_1.vmdk
					task.X2VMigrationOptions.AdapterType = AdapterType.E1000;
				}
				bannerTargetServer.Task = task;
			}
			// A changed target type, or a different ESX address, clears the per-disk folder column
			// and the target folder.
			if (prevType != task.TargetType ||
				(prevServer != null &&
				task.EsxServer != null &&
				prevServer.Address != task.EsxServer.Address))
			{
				disksGridControl.ClearFolderColumn();
				task.TargetFolder = null;
				textTargetFile.Text = task.TargetFolder;
			}
		}

		/// <summary>
		/// Index 0 is skipped because it is the None entry. A profile whose name matches the task's
		/// is selected. Otherwise, a task profile with a name selects None, and one with a null
		/// name selects the last default profile seen. Example: items None, A (default), B and a
		/// task profile named C give index 0; a null name gives index 1.
		/// </summary>
		protected void SelectComboBoxCurrentTaskProfile()
		{
			if (task != null)
			{
				int defaultTaskProfileIndex = 0;
				bool isExistingTaskProfile = false;
				for (int i = 1; i < comboBoxTaskProfiles.Items.Count; i++)
				{
					TaskProfile taskProfile = comboBoxTaskProfiles.Items[i].DataValue as TaskProfile;
					if (taskProfile != null)
					{
						if (taskProfile.IsDefault)
						{
							defaultTaskProfileIndex = i;
						}
						if (taskProfile.ProfileName.Equals(task.TaskProfile.ProfileName))
						{
							comboBoxTaskProfiles.SelectedIndex = i;
							isExistingTaskProfile = true;
							break;
						}
					}
				}
				if (!isExistingTaskProfile)
				{
					if (task.TaskProfile.ProfileName != null)
					{
						defaultTaskProfileIndex = 0;
					}
					comboBoxTaskProfiles.SelectedIndex = defaultTaskProfileIndex;
				}
			}
		}

		protected void InitializeData()
		{
		  fileValues.Add(""); // capture file
		  fileValues.Add(""); // capture block
		}
		
		/// <summary>
		/// Compares by profile name only. It returns false when there is no task, no selection, or
		/// the None entry is selected.
		/// </summary>
		protected bool IsEqualsProfiles()
		{
			bool isEqualsProfiles = false;

			if (task != null)
			{
				if (comboBoxTaskProfiles.SelectedItem != null)
				{
					TaskProfile taskProf = comboBoxTaskProfiles.SelectedItem.DataValue as TaskProfile;
					if (taskProf != null && taskProf.ProfileName != null && taskProf.ProfileName.Equals(task.TaskProfile.ProfileName))
					{
						isEqualsProfiles = true;
					}
				}
			}
			return isEqualsProfiles;
		}
	}

}

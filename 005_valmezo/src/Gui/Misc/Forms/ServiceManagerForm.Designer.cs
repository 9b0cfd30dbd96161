using Infragistics.Win.UltraWinListView;
using Dravelin.SharedGui.Forms;
using System.ComponentModel;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	partial class ServiceManagerForm
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceManagerForm));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            this.listViewServices = new Dravelin.SharedGui.Forms.InvListView();
            this.radioGroupVMStartupType = new Dravelin.SharedGui.Forms.InvRadioGroup();
            this.radioGroupCaptureStatus = new Dravelin.SharedGui.Forms.InvRadioGroup();
            this.labelCaptureStatus = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelVMStartupType = new Dravelin.SharedGui.Forms.InvLabel();
            this.buttonOk = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonClose = new Dravelin.SharedGui.Forms.InvButton();
            this.groupBoxServiceProperties = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.buttonReset = new Dravelin.SharedGui.Forms.InvButton();
            this.labelDescriptionForm = new Dravelin.SharedGui.Forms.InvLabel();
            this.groupBoxDescription = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.buttonApplyCaptureStatus = new Dravelin.SharedGui.Forms.InvButton();
            this.invLocalizationContainer1 = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.invLabel1 = new Dravelin.SharedGui.Forms.InvLabel();
            ((System.ComponentModel.ISupportInitialize)(this.listViewServices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupVMStartupType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupCaptureStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxServiceProperties)).BeginInit();
            this.groupBoxServiceProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxDescription)).BeginInit();
            this.groupBoxDescription.SuspendLayout();
            this.invLocalizationContainer1.Panel1.SuspendLayout();
            this.invLocalizationContainer1.Panel2.SuspendLayout();
            this.invLocalizationContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewServices
            // 
            this.listViewServices.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.listViewServices.ItemSettings.DefaultImage = global::Dravelin.Valmezo.Client.Properties.Resources.services;
            this.listViewServices.ItemSettings.HideSelection = false;
            this.listViewServices.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            resources.ApplyResources(this.listViewServices, "listViewServices");
            this.listViewServices.MainColumn.AllowMoving = Infragistics.Win.DefaultableBoolean.False;
            this.listViewServices.MainColumn.AllowSizing = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.MainColumn.AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.MainColumn.DataType = typeof(string);
            this.listViewServices.MainColumn.Key = "ServiceName";
            this.listViewServices.MainColumn.Sorting = Infragistics.Win.UltraWinListView.Sorting.Ascending;
            this.listViewServices.MainColumn.VisiblePositionInDetailsView = 0;
            this.listViewServices.MainColumn.Width = 200;
            this.listViewServices.Name = "listViewServices";
            this.listViewServices.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
            new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("Status"),
            new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("CaptureStatus"),
            new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("LocalStartupType"),
            new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("VMStartupType")});
            this.listViewServices.SubItemColumns[0].AllowMoving = Infragistics.Win.DefaultableBoolean.False;
            this.listViewServices.SubItemColumns[0].AllowSizing = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.SubItemColumns[0].AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.SubItemColumns[0].DataType = typeof(string);
            this.listViewServices.SubItemColumns[0].Key = "Status";
            this.listViewServices.SubItemColumns[0].VisiblePositionInDetailsView = 1;
            this.listViewServices.SubItemColumns[0].Width = 100;
            this.listViewServices.SubItemColumns[1].AllowMoving = Infragistics.Win.DefaultableBoolean.False;
            this.listViewServices.SubItemColumns[1].AllowSizing = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.SubItemColumns[1].AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.SubItemColumns[1].DataType = typeof(string);
            this.listViewServices.SubItemColumns[1].Key = "CaptureStatus";
            this.listViewServices.SubItemColumns[1].VisiblePositionInDetailsView = 2;
            this.listViewServices.SubItemColumns[1].Width = 100;
            this.listViewServices.SubItemColumns[2].AllowMoving = Infragistics.Win.DefaultableBoolean.False;
            this.listViewServices.SubItemColumns[2].AllowSizing = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.SubItemColumns[2].AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.SubItemColumns[2].DataType = typeof(string);
            this.listViewServices.SubItemColumns[2].Key = "LocalStartupType";
            this.listViewServices.SubItemColumns[2].VisiblePositionInDetailsView = 3;
            this.listViewServices.SubItemColumns[2].Width = 109;
            this.listViewServices.SubItemColumns[3].AllowMoving = Infragistics.Win.DefaultableBoolean.False;
            this.listViewServices.SubItemColumns[3].AllowSizing = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.SubItemColumns[3].AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.listViewServices.SubItemColumns[3].DataType = typeof(string);
            this.listViewServices.SubItemColumns[3].Key = "VMStartupType";
            this.listViewServices.SubItemColumns[3].VisiblePositionInDetailsView = 4;
            this.listViewServices.SubItemColumns[3].Width = 109;
            this.listViewServices.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.listViewServices.ViewSettingsDetails.AllowColumnMoving = false;
            this.listViewServices.ViewSettingsDetails.FullRowSelect = true;
            this.listViewServices.ViewSettingsList.MultiColumn = false;
            // 
            // radioGroupVMStartupType
            // 
            resources.ApplyResources(this.radioGroupVMStartupType, "radioGroupVMStartupType");
            this.radioGroupVMStartupType.ItemAppearance = appearance1;
            valueListItem1.DataValue = "Disabled";
            resources.ApplyResources(valueListItem1, "valueListItem1");
            valueListItem2.DataValue = "Manual";
            resources.ApplyResources(valueListItem2, "valueListItem2");
            valueListItem3.DataValue = "Auto";
            resources.ApplyResources(valueListItem3, "valueListItem3");
            this.radioGroupVMStartupType.Items.Add(valueListItem1);
            this.radioGroupVMStartupType.Items.Add(valueListItem2);
            this.radioGroupVMStartupType.Items.Add(valueListItem3);
            this.radioGroupVMStartupType.ItemSpacingVertical = 4;
            this.radioGroupVMStartupType.Name = "radioGroupVMStartupType";
            // 
            // radioGroupCaptureStatus
            // 
            resources.ApplyResources(this.radioGroupCaptureStatus, "radioGroupCaptureStatus");
            this.radioGroupCaptureStatus.ItemAppearance = appearance2;
            valueListItem4.DataValue = "Paused";
            resources.ApplyResources(valueListItem4, "valueListItem4");
            valueListItem5.DataValue = "Running";
            resources.ApplyResources(valueListItem5, "valueListItem5");
            valueListItem6.DataValue = "Stopped";
            resources.ApplyResources(valueListItem6, "valueListItem6");
            this.radioGroupCaptureStatus.Items.Add(valueListItem4);
            this.radioGroupCaptureStatus.Items.Add(valueListItem5);
            this.radioGroupCaptureStatus.Items.Add(valueListItem6);
            this.radioGroupCaptureStatus.ItemSpacingVertical = 4;
            this.radioGroupCaptureStatus.Name = "radioGroupCaptureStatus";
            // 
            // labelCaptureStatus
            // 
            resources.ApplyResources(this.labelCaptureStatus, "labelCaptureStatus");
            this.labelCaptureStatus.Name = "labelCaptureStatus";
            // 
            // labelVMStartupType
            // 
            resources.ApplyResources(this.labelVMStartupType, "labelVMStartupType");
            this.labelVMStartupType.Name = "labelVMStartupType";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Name = "buttonClose";
            // 
            // groupBoxServiceProperties
            // 
            resources.ApplyResources(this.groupBoxServiceProperties, "groupBoxServiceProperties");
            this.groupBoxServiceProperties.Controls.Add(this.labelCaptureStatus);
            this.groupBoxServiceProperties.Controls.Add(this.radioGroupVMStartupType);
            this.groupBoxServiceProperties.Controls.Add(this.radioGroupCaptureStatus);
            this.groupBoxServiceProperties.Controls.Add(this.labelVMStartupType);
            this.groupBoxServiceProperties.Name = "groupBoxServiceProperties";
            this.groupBoxServiceProperties.SupportThemes = false;
            // 
            // buttonReset
            // 
            resources.ApplyResources(this.buttonReset, "buttonReset");
            this.buttonReset.Name = "buttonReset";
            // 
            // labelDescriptionForm
            // 
            resources.ApplyResources(this.labelDescriptionForm, "labelDescriptionForm");
            this.labelDescriptionForm.Name = "labelDescriptionForm";
            // 
            // groupBoxDescription
            // 
            this.groupBoxDescription.Controls.Add(this.labelDescriptionForm);
            resources.ApplyResources(this.groupBoxDescription, "groupBoxDescription");
            this.groupBoxDescription.Name = "groupBoxDescription";
            this.groupBoxDescription.SupportThemes = false;
            // 
            // buttonApplyCaptureStatus
            // 
            resources.ApplyResources(this.buttonApplyCaptureStatus, "buttonApplyCaptureStatus");
            this.buttonApplyCaptureStatus.Name = "buttonApplyCaptureStatus";
            // 
            // invLocalizationContainer1
            // 
            resources.ApplyResources(this.invLocalizationContainer1, "invLocalizationContainer1");
            this.invLocalizationContainer1.Name = "invLocalizationContainer1";
            // 
            // invLocalizationContainer1.Panel1
            // 
            this.invLocalizationContainer1.Panel1.Controls.Add(this.invLabel1);
            // 
            // invLocalizationContainer1.Panel2
            // 
            this.invLocalizationContainer1.Panel2.Controls.Add(this.buttonApplyCaptureStatus);
            // 
            // invLabel1
            // 
            resources.ApplyResources(this.invLabel1, "invLabel1");
            this.invLabel1.Name = "invLabel1";
            // 
            // ServiceManagerForm
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.invLocalizationContainer1);
            this.Controls.Add(this.groupBoxDescription);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.groupBoxServiceProperties);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.listViewServices);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServiceManagerForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OnServiceManagerFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.listViewServices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupVMStartupType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupCaptureStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxServiceProperties)).EndInit();
            this.groupBoxServiceProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxDescription)).EndInit();
            this.groupBoxDescription.ResumeLayout(false);
            this.invLocalizationContainer1.Panel1.ResumeLayout(false);
            this.invLocalizationContainer1.Panel2.ResumeLayout(false);
            this.invLocalizationContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
	}
}

/*
 * Lets the user browse services in a list, pick a target capture status and VM startup type for
 * each, apply a status change to the service at once, and save the picks as migration settings. On
 * load the list is filled from a GettingServicesTask result, with the chosen columns preloaded
 * from any saved MigrationServiceInfo entries for the same service name. The selected row is the
 * shared state: columns 0 and 2 hold current values, columns 1 and 3 the chosen ones, and both
 * radio groups read from and write into those cells. OK compares each pair, sends the differing
 * ones to the ServiceManager, then closes.
 */
using Infragistics.Win.UltraWinListView;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Services;
using Dravelin.SharedGui.Common.Background.Tasks;
using Dravelin.SharedGui.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	public partial class ServiceManagerForm : InvForm
	{
		#region Member Variables

		private readonly IContainer				components;	// required by designer

		private InvListView						listViewServices;
		private InvLabel						labelVMStartupType;
		private InvLabel						labelCaptureStatus;
		private InvRadioGroup					radioGroupVMStartupType;
		private InvRadioGroup					radioGroupCaptureStatus;
		private InvButton						buttonOk;
		private InvButton						buttonClose;
		private InvGroupBox						groupBoxServiceProperties;
		private InvButton						buttonReset;
		private InvLabel						labelDescriptionForm;
		private InvButton						buttonApplyCaptureStatus;
		private InvGroupBox						groupBoxDescription;
		private InvLocalizationContainer		invLocalizationContainer1;
		private InvLabel						invLabel1;
		/// <summary>
		/// Supplies the service list, the saved migration entries and the Services collection used
		/// for live state changes; held for the whole life of the form.
		/// </summary>
		private readonly ServiceManager			serviceManager;
		/// <summary>
		/// Replaced by every reload; each row's Tag points to one of its entries.
		/// </summary>
		private ServicesInfoList				infoList;

		#endregion

		#region Construction, Destruction

		public ServiceManagerForm(ServiceManager serviceManager)
		{
			// The field is set before InitializeComponent. InitEventHandlers must follow
			// InitializeComponent because it subscribes to controls created there, and Translate
			// runs last so its texts replace the ones applied from resources.
			this.serviceManager = serviceManager;
			InitializeComponent();
			InitEventHandlers();
			ApplyStyle();
			Translate();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the System.Windows.Forms.Form and optionally releases the managed resources
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#endregion Construction, Destruction

		#region Methods

		protected override void InitEventHandlers()
		{
			listViewServices.ItemSelectionChanged += OnListViewServicesItemSelectionChanged;
			// This button acts on the real service at once, while the radio handlers below only
			// edit row cells until OK.
			buttonApplyCaptureStatus.Click += ApplyCaptureStatus;
			buttonReset.Click += OnButtonResetClick;
			buttonOk.Click += OnButtonOkClick;
			radioGroupCaptureStatus.ValueChanged += OnRadioGroupCaptureStatusValueChanged;
			radioGroupVMStartupType.ValueChanged += OnRadioGroupVMStartupTypeValueChanged;
			buttonClose.Click += OnButtonCloseClick;
		}

		public override void ApplyStyle()
		{
			base.ApplyStyle();
			buttonClose.Font = GuiResources.HmbFont.Bold;
			buttonOk.Font = GuiResources.HmbFont.BoldBig;
			labelCaptureStatus.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
			labelVMStartupType.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
		}

		public override void Translate()
		{
			Text = Translator.GetString(typeof(ServiceManagerForm), "Title");
			labelVMStartupType.Text = Translator.GetString(typeof(ServiceManagerForm), "VMServiceLabel");
			labelCaptureStatus.Text = Translator.GetString(typeof(ServiceManagerForm), "LocalServiceLabel");
			labelDescriptionForm.Text = Translator.GetString(typeof(ServiceManagerForm), "Description");
			groupBoxServiceProperties.Text = Translator.GetString(typeof(ServiceManagerForm), "ServiceProperties");
			buttonApplyCaptureStatus.Text = Translator.GetString(typeof(ServiceManagerForm), "ApplyCaptureStatus");
			buttonReset.Text = GuiCommonStrings.GetButtonName("Reset");
			buttonOk.Text = GuiCommonStrings.GetButtonName("OK");
			// Reads Cancel while Active is true and Close otherwise; the Active setter does not
			// call Translate, so this text changes only on a later Translate call.
			buttonClose.Text = GuiCommonStrings.GetButtonName(Active ? "Cancel" : "Close");
			// Headers are looked up by column Key, so the Key values set in the designer also
			// serve as translation keys.
			listViewServices.MainColumn.Text = Translator.GetString(typeof(ServiceManagerForm), listViewServices.MainColumn.Key);
			foreach(UltraListViewColumnBase col in listViewServices.SubItemColumns)
			{
				col.Text = Translator.GetString(typeof(ServiceManagerForm), col.Key);
			}
		}

		#endregion

		#region Event Handlers

		private void OnServiceManagerFormLoad(object sender, EventArgs e)
		{
			InitializeServicesListView();
		}

		private void OnButtonOkClick(object sender, EventArgs e)
		{
			ApplyChanges();
			Close();
		}

		private void OnListViewServicesItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
		{
			// Reset disables both groups, and they are enabled again only here, once a row is
			// selected.
			radioGroupCaptureStatus.Enabled = true;
			radioGroupVMStartupType.Enabled = true;
			// Both chosen values are read before InitializeServiceState rebuilds the capture items
			// and are reapplied afterwards; if the chosen status is not among the rebuilt items,
			// SetServiceState checks nothing.
			string captureStatus = GetServiceState();
			string vmStartupType = GetVMStartupType();
			InitializeServiceState();
			SetServiceState(captureStatus);
			SetVMStartupType(vmStartupType);
		}

		private void OnRadioGroupCaptureStatusValueChanged(object sender, EventArgs e)
		{
			// Returns when nothing is checked, so no cell is written then.
			if(radioGroupCaptureStatus.CheckedItem == null) return;
			foreach(var item in radioGroupCaptureStatus.Items)
			{
				item.Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.False;
			}
			radioGroupCaptureStatus.CheckedItem.Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
			// Only the three listed strings reach column 1 of the selected rows; any other checked
			// value is ignored.
			string state = radioGroupCaptureStatus.CheckedItem.ToString();
			switch(state)
			{
				case "Paused":
					SetListViewValueSet(state, null);
					break;
				case "Stopped":
					SetListViewValueSet(state, null);
					break;
				case "Running":
					SetListViewValueSet(state, null);
					break;
			}
		}

		private void OnRadioGroupVMStartupTypeValueChanged(object sender, EventArgs e)
		{
			if (radioGroupVMStartupType.CheckedItem == null) return;
			for (int i = 0; i < radioGroupVMStartupType.Items.Count; i++)
			{
				radioGroupVMStartupType.Items[i].Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.False;
			}
			radioGroupVMStartupType.CheckedItem.Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
			// Same pattern as the capture group, but it writes column 3 (VMStartupType).
			string startupType = radioGroupVMStartupType.CheckedItem.ToString();
			switch (startupType)
			{
				case "Disabled":
					SetListViewValueSet(null, startupType);
					break;
				case "Manual":
					SetListViewValueSet(null, startupType);
					break;
				case "Auto":
					SetListViewValueSet(null, startupType);
					break;
			}
		}

		private void OnButtonCloseClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnButtonResetClick(object sender, EventArgs e)
		{
			radioGroupCaptureStatus.Enabled = false;
			radioGroupVMStartupType.Enabled = false;
			// The reload clears the list, so the groups stay disabled until a row is selected
			// again.
			serviceManager.Invalidate();
			InitializeServicesListView();
		}

		#endregion Event Handlers

		#region Properties

		private bool active = true;

		public override bool Active
		{
			get
			{
				return active;
			}
			set
			{
				// The buttons' Active flags are pushed only on a real change.
				if (value != active)
				{
					active = value;
					buttonClose.Active = active;
					buttonOk.Active = active;
				}
			}
		}
		#endregion Properties

		#region Private members

		/// <summary>
		/// Rebuilds the capture choices for the active row: Running always; Paused when
		/// ServiceAccept has PAUSE_CONTINUE or the Status cell reads Paused; Stopped likewise with
		/// STOP. Example: a Running service that accepts only STOP offers Running and Stopped. The
		/// Status-cell checks keep the present state selectable even when its flag is absent.
		/// </summary>
		private void InitializeServiceState()
		{
			if (listViewServices.ActiveItem == null) return;
			radioGroupCaptureStatus.Items.Clear();
			var item = new Infragistics.Win.ValueListItem();
			item.DataValue = "Running";
			radioGroupCaptureStatus.Items.Add(item);
			ServiceInfo serviceInfo = (ServiceInfo)listViewServices.ActiveItem.Tag;
			if (((serviceInfo.ServiceAccept & SERVICE_ACCEPT.PAUSE_CONTINUE) == SERVICE_ACCEPT.PAUSE_CONTINUE) || (listViewServices.ActiveItem.SubItems[0].Text == "Paused"))
			{
				item = new Infragistics.Win.ValueListItem();
				item.DataValue = "Paused";
				radioGroupCaptureStatus.Items.Add(item);
			}

			if (((serviceInfo.ServiceAccept & SERVICE_ACCEPT.STOP) == SERVICE_ACCEPT.STOP) || (listViewServices.ActiveItem.SubItems[0].Text == "Stopped"))
			{
				item = new Infragistics.Win.ValueListItem();
				item.DataValue = "Stopped";
				radioGroupCaptureStatus.Items.Add(item);
			}
		}

		/// <summary>
		/// For each row tagged with a ServiceInfo: where the Status and CaptureStatus cells are
		/// unequal under object !=, queues a Physical entry with the chosen status;
		/// LocalStartupType against VMStartupType likewise yields a Virtual entry. Nothing is sent
		/// to the service itself here.
		/// </summary>
		private void ApplyChanges()
		{
			foreach(UltraListViewItem curItem in listViewServices.Items)
			{
				ServiceInfo sInfo = curItem.Tag as ServiceInfo;
				if(sInfo == null) continue;
				if (curItem.SubItems[0].Value != curItem.SubItems[1].Value)
				{
					serviceManager.UpdateMigrationServices(new MigrationServiceInfo(ServiceSettingsType.Physical, sInfo.ServiceName, sInfo.ServiceDescription, curItem.SubItems[1].Value.ToString()));
				}
				if(curItem.SubItems[2].Value != curItem.SubItems[3].Value)
				{
					serviceManager.UpdateMigrationServices(new MigrationServiceInfo(ServiceSettingsType.Virtual, sInfo.ServiceName, sInfo.ServiceDescription, curItem.SubItems[3].Value.ToString()));
				}
			}
		}

		/// <summary>
		/// A null argument leaves its column untouched, so each radio group updates only its own
		/// column.
		/// </summary>
		private void SetListViewValueSet(string localService, string VMService)
		{
			foreach (var item in listViewServices.SelectedItems)
			{
				if (localService != null) item.SubItems[1].Value = localService;
				if (VMService != null) item.SubItems[3].Value = VMService;
			}
		}

		private string GetServiceState()
		{
			string serviceState = null;
			// Returns null when no row is active; SetServiceState then matches no item.
			if (listViewServices.ActiveItem != null) serviceState = listViewServices.ActiveItem.SubItems[1].Value.ToString();
			return serviceState;
		}

		private string GetVMStartupType()
		{
			string vmStartupType = null;
			if (listViewServices.ActiveItem != null) vmStartupType = listViewServices.ActiveItem.SubItems[3].Value.ToString();
			return vmStartupType;
		}

		private void SetServiceState(string value)
		{
			for (int i = 0; i < radioGroupCaptureStatus.Items.Count; i++)
			{
				if (radioGroupCaptureStatus.Items[i].DataValue.ToString() == value)
				{
					radioGroupCaptureStatus.CheckedIndex = i;
					break;
				}
			}
		}

		private void SetVMStartupType(string value)
		{
			for (int i = 0; i < radioGroupVMStartupType.Items.Count; i++)
			{
				if (radioGroupVMStartupType.Items[i].DataValue.ToString() == value)
				{
					radioGroupVMStartupType.CheckedIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// The wait cursor is always restored by the finally block; on any exception the error is
		/// only logged, and the list keeps the rows added before the failure.
		/// </summary>
		private void InitializeServicesListView()
		{
			WaitCursor = true;
			try
			{
				listViewServices.Items.Clear();
				var task = new GettingServicesTask(serviceManager);
				infoList = task.Execute();
				infoList.Sort();
				int count = infoList.Count;
				for (int i = 0; i < count; i++)
				{
					// Gathers saved entries by name match; Find then takes the first Physical and
					// the first Virtual entry among them.
					List<MigrationServiceInfo> movedInfo = new List<MigrationServiceInfo>();
					foreach (MigrationServiceInfo mInfo in serviceManager.MigrationServices)
					{
						if (infoList[i].ServiceName == mInfo.Name)
						{
							movedInfo.Add(mInfo);
						}
					}
					var subItems = new UltraListViewSubItem[] 
					{ 
						new UltraListViewSubItem(),
						new UltraListViewSubItem(),
						new UltraListViewSubItem(),
						new UltraListViewSubItem()
					};
					subItems[0].Value = infoList[i].ServiceStateString();
					MigrationServiceInfo serviceInfo = movedInfo.Find(MatchPhysicalService);
					// Without a saved Physical entry the chosen status starts as the current
					// status. Example: a Running service with no entry shows Running in both
					// Status and CaptureStatus.
					subItems[1].Value = (serviceInfo == null) ? infoList[i].ServiceStateString() : serviceInfo.OperationType;
					subItems[2].Value = infoList[i].ServiceStartTypeString();
					serviceInfo = movedInfo.Find(MatchVirtualService);
					subItems[3].Value = (serviceInfo == null) ? infoList[i].ServiceStartTypeString() : serviceInfo.OperationType;
					var curItem = new UltraListViewItem(infoList[i].ServiceDescription, subItems);
					// The ServiceInfo read later by InitializeServiceState, ApplyChanges and
					// ApplyCaptureStatus.
					curItem.Tag = infoList[i];
					listViewServices.Items.Add(curItem);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
			finally
			{
				WaitCursor = false;
			}
		}

		/// <summary>
		/// Applies the active row's chosen capture status to the live service right away,
		/// independent of OK.
		/// </summary>
		private void ApplyCaptureStatus(object sender, EventArgs e)
		{
			if (listViewServices.ActiveItem == null) return;
			ServiceInfo sInfo = listViewServices.ActiveItem.Tag as ServiceInfo;
			string rowState = listViewServices.ActiveItem.SubItems[1].Value.ToString();
			// Nothing runs when the chosen status already matches the Status text.
			if (rowState == listViewServices.ActiveItem.SubItems[0].Value.ToString()) return;
			// sInfo takes the target state before the task, which is handed sInfo; on failure both
			// the Status cell and sInfo return to prevState and an error box names the service.
			sInfo.SetServiceStateByString(rowState);
			var task = new ChangeServiceControlStateTask(serviceManager.Services, sInfo);
			string prevState = listViewServices.ActiveItem.SubItems[0].Value.ToString();
			if (!task.Execute())
			{
				listViewServices.ActiveItem.SubItems[0].Value = prevState;
                sInfo.SetServiceStateByString(prevState);
				InvMessageBox.ShowError(this,
					"Failed to change " + sInfo.ServiceDescription + " service state",
					sInfo.ServiceName);
				return;
			}
			// On success the Status cell takes the new state and the choices are rebuilt, since
			// the Paused and Stopped items offered depend on the Status text.
			listViewServices.ActiveItem.SubItems[0].Value = rowState;
			InitializeServiceState();
			SetServiceState(rowState);
		}

		/// <summary>
		/// Predicates for List.Find in InitializeServicesListView, separating Physical from Virtual
		/// entries.
		/// </summary>
		private static bool MatchPhysicalService(MigrationServiceInfo info)
		{
			return info.SettingsType == ServiceSettingsType.Physical;
		}

		private static bool MatchVirtualService(MigrationServiceInfo info)
		{
			return info.SettingsType == ServiceSettingsType.Virtual;
		}

		#endregion Private members
	}
}

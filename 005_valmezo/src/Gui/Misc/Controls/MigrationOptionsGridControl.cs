/*
 * Lists each logical disk that holds an operating system to migrate, one row per disk, with a
 * volume description, a HAL type picked from a drop-down, and a setup folder chosen through a
 * folder dialog. Initialize must run first: it builds the three-column data source, sizes the
 * columns and translates headers and tooltips. Setting PhysicalDisks rebuilds the rows, fills each
 * HAL drop-down from the source HAL type and target VM type, and takes each setup folder from the
 * disk or from user settings. Reading PhysicalDisks copies the edited HAL and folder back into
 * each disk's OS info and returns the same list. SourceHalType and TargetVmType shape the
 * recommended HAL, so they matter before rows are filled or refreshed.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using System;
using System.ComponentModel;
using System.Text;

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
	internal class MigrationOptionsGridControl : InvGrid
	{
		private HalType sourceHalType = HalType.Undefined;
		private VmType targetVmType = VmType.Vmware;
		/// <summary>
		/// These column keys also serve as translation keys for headers and tooltips.
		/// </summary>
		private static readonly string KeyVolume = "KeyVolume";
		private static readonly string KeyHalType = "KeyHalType";
		private static readonly string KeySetupFolder = "KeySetupFolder";

		/// <summary>
		/// The list last given to the setter; the getter returns this same object after writing the
		/// grid's edits into its disks.
		/// </summary>
		private PhysicalDisksList physicalDisks;
		private System.ComponentModel.IContainer components;

		public MigrationOptionsGridControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public void Initialize()
		{
			base.Initialize();
			InitDataSource();
			Translate();
		}
		#region IMPL

		protected void InitDataSource()
		{
			UltraDataSource dataSource = new UltraDataSource();
			dataSource.Band.Columns.Add(KeyVolume, typeof(string));
			dataSource.Band.Columns.Add(KeyHalType, typeof(HalType));
			dataSource.Band.Columns.Add(KeySetupFolder, typeof(string));
			this.DataSource = dataSource;


			UltraGridColumn hal = GetColumn(KeyHalType);
			hal.Style = ColumnStyle.DropDownValidate;
			hal.ButtonDisplayStyle = ButtonDisplayStyle.Always;
			// The HAL and setup folder columns each take 30% of the control width with integer
			// division; for example a 400-pixel grid gives 120 each, and the volume column is
			// handled last.
			hal.Width = this.Width * 3 / 10;

			UltraGridColumn setupFolder = GetColumn(KeySetupFolder);
			setupFolder.CellClickAction = CellClickAction.EditAndSelectText;
			setupFolder.Style = ColumnStyle.EditButton;
			setupFolder.ButtonDisplayStyle = ButtonDisplayStyle.Always;
			setupFolder.Width = this.Width * 3 / 10;

			EvaluateLastColumnWidth(KeyVolume);
		}

		protected override void TuneControl()
		{
			base.TuneControl();
			MaxRowsCount = 5;
		}

		protected override void InitEventHandlers()
		{
			base.InitEventHandlers();
			ClickCellButton += new CellEventHandler(OnCellButtonClicked);
		}

		public void Translate()
		{
			// Locals
			string hint;
			// Initialize calls InitDataSource before this method, so the columns used by the
			// tooltip lines below already exist.
			if (DataSource != null)
			{
				foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
				{
					column.Header.Caption = Translator.GetString(GetType(), column.Key);
				}
			}

			hint = GuiCommonStrings.GetTooltipString(GetType(), KeyHalType);
			GetColumn(KeyHalType).Header.ToolTipText = hint;

			hint = GuiCommonStrings.GetTooltipString(GetType(), KeySetupFolder);
			GetColumn(KeySetupFolder).Header.ToolTipText = hint;
			TranslateEditButtons();
		}
		/// <summary>
		/// Cell tooltips are set row by row, so this runs again whenever the PhysicalDisks setter
		/// rebuilds the rows.
		/// </summary>
		private void TranslateEditButtons()
		{
			string hint = GuiCommonStrings.GetTooltipString(GetType(), KeySetupFolder);
			foreach (UltraGridRow row in Rows)
			{
				row.Cells[KeySetupFolder].ToolTipText = hint;
			}
		}

		/// <param name="logicalDisk"></param>
		/// <returns></returns>
		private string BuildVolumeCellValue(LogicalDisk logicalDisk)
		{
			StringBuilder result = new StringBuilder();
			// Trim removes the leading space when the volume name is empty: " (C:)" becomes
			// "(C:)".
			result.Append(string.Format("{0} ({1})", logicalDisk.VolumeName,
				logicalDisk.Name).Trim());

			if (logicalDisk.ContainsOs)
			{
				result.AppendFormat(" - {0}", Translator.GetString(logicalDisk.OsInfo.Version));
				// The service pack part is skipped when its number is 0. Otherwise the translated
				// template has "{version}" replaced with the number, for example 2, followed by
				// the architecture in parentheses.
				if (logicalDisk.OsInfo.ServicePack != 0)
					result.AppendFormat(" {0}", Translator.GetString(typeof(DisksGridControl), "ServicePack").Replace("{version}", logicalDisk.OsInfo.ServicePack.ToString()));
				result.AppendFormat(" ({0})", logicalDisk.OsInfo.OsArchitecture);
			}

			return result.ToString();
		}

		/// <summary>
		/// gets the setup folder from the settings depending on the type of disk
		/// </summary>
		/// <param name="logicalDisk"></param>
		/// <returns></returns>
		private string GetSetupFolderFromSettings(LogicalDisk logicalDisk)
		{
			// The shared settings are read under their lock; the lookup is keyed by OS version,
			// architecture and service pack, and it gives null when no folder settings exist.
			lock (UserSettings.Current.SetupFoldersLock)
				return UserSettings.Current.SetupFolders == null ?
					null :
					UserSettings.Current.SetupFolders.Get(logicalDisk.OsInfo.Version,
					logicalDisk.OsInfo.OsArchitecture, logicalDisk.OsInfo.ServicePack);
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public HalType SourceHalType
		{
			get { return sourceHalType; }
			set { sourceHalType = value; }
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public VmType TargetVmType
		{
			get { return targetVmType; }
			set { targetVmType = value; }
		}

		/// <param name="cell"></param>
		/// <param name="osVersion"></param>
		/// <param name="halType"></param>
		private void UpdateHalTypes(UltraGridCell cell, OsVersion osVersion,
			HalType halType)
		{
			// Locals
			InvValueList cellValueList;
			ValueListItem selectedItem = null;
			ValueListItem item;
			// The recommended HAL depends only on the source HAL and target VM type, not on the OS
			// version of the row.
			HalType recommendedHal = MigrationOptions.GetRecommendedHalType(
				sourceHalType, targetVmType);

			// Create and populate cell value list

			// Get current value list
			if (cell.ValueList == null)
			{
				// A cell that already has a list keeps it; only a cell without one gets a new
				// left-aligned list.
				cellValueList = new InvValueList();
				cellValueList.DropDownListAlignment = DropDownListAlignment.Left;
				cell.ValueList = cellValueList;
			}
			else
				cellValueList = (InvValueList)cell.ValueList;

			// Populate
			ComboBoxManager.PopulateHalCombo(cellValueList, sourceHalType, targetVmType, osVersion);

			// Add "recommended" word to the recommended HAL type item and remember the
			// item to select
			foreach (ValueListItem vli in cellValueList.ValueListItems)
			{
				// Display text is rebuilt from the translated enum on each call, so the
				// "recommended" suffix is not appended twice. No suffix is added for Win2K.
				vli.DisplayText = Translator.GetString((Enum)vli.DataValue);
				// If this is the recommended HAL type, add the "recommended word
				if (recommendedHal.Equals(vli.DataValue) && osVersion != OsVersion.Win2K)
					vli.DisplayText += string.Format(" ({0})",
						Translator.GetString(typeof(InvComboBox), "RecommendedValue"));
				// If this is a selected item, remember it
				if (halType.Equals(vli.DataValue))
					selectedItem = vli;
			}

			// Select value
			if (halType != HalType.Undefined && selectedItem != null)
				cell.Value = halType;
			else
				cell.Value = recommendedHal;

			// The requested HAL is kept only when it is defined and present in the populated list;
			// otherwise the recommended HAL is used. Example: Undefined, or a type the list leaves
			// out, both yield the recommended value.
			cell.Value = halType == HalType.Undefined ||
				cellValueList.FindByDataValue(halType) == null ? recommendedHal : halType;
		}

		/// <summary>
		/// Passing Undefined resets every row to its recommended HAL, so changes to SourceHalType
		/// or TargetVmType reach rows that already exist. Each row's disk is found through the Tag
		/// of the data row at the same index.
		/// </summary>
		public void UpdateHalTypes()
		{
			foreach (UltraGridRow row in Rows)
			{
				LogicalDisk logDisk = DataSource.Rows[row.Index].Tag as LogicalDisk;
				UpdateHalTypes(row.Cells[KeyHalType], logDisk.OsInfo.Version, HalType.Undefined);
			}
		}
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public PhysicalDisksList PhysicalDisks
		{
			get
			{
				UpdateDataSource();
				foreach (UltraDataRow row in DataSource.Rows)
				{
					LogicalDisk logDisk = row.Tag as LogicalDisk;
					// The chosen HAL and folder are copied onto the logical disk kept in each
					// row's Tag; an empty folder cell is stored as null.
					logDisk.OsInfo.HalType = (HalType)row[KeyHalType];
					logDisk.OsInfo.SetupFolder = IsStringNullOrEmpty(row[KeySetupFolder]) ?
						null : (string)row[KeySetupFolder];
				}

				return physicalDisks;
			}

			set
			{
				physicalDisks = value;
				// Rows are always cleared, so a null list leaves the grid empty.
				DataSource.Rows.Clear();
				if (physicalDisks != null)
					foreach (PhysicalDisk pd in physicalDisks)
						foreach (LogicalDisk ld in pd.LogicalDisks)
							if (ld.ContainsOsToMigrate) // if this logical disk contains os, i.e. it is system
							{
								// Add data row
								UltraDataRow row = DataSource.Rows.Add();

								// Fill data row
								row[KeyVolume] = BuildVolumeCellValue(ld);
								// The grid row shares the new data row's index. The disk's stored
								// HAL survives only if the drop-down offers it.
								UpdateHalTypes(Rows[row.Index].Cells[KeyHalType], ld.OsInfo.Version, ld.OsInfo.HalType);

								// A folder already on the disk wins; otherwise the settings lookup
								// supplies one, which may be null.
								if (!string.IsNullOrEmpty(ld.OsInfo.SetupFolder))
									row[KeySetupFolder] = ld.OsInfo.SetupFolder;
								else				
									row[KeySetupFolder] = GetSetupFolderFromSettings(ld);

								// Remember corresponding logical disk object
								row.Tag = ld;
							} // if this logical disk contains os, i.e. it is system
				// New rows need their button tooltips, and the height is refreshed for the new row
				// count.
				TranslateEditButtons();
				UpdateHeight();
			}
		}
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCellButtonClicked(object sender, CellEventArgs e)
		{
			if (e.Cell.Column.Key == KeySetupFolder)
			{
				// Close dropdown menu
				PerformAction(UltraGridAction.DeactivateCell);

				OpenNetworkFolderForm form = new OpenNetworkFolderForm();
				// The dialog starts at the current folder when the cell has one; the cell changes
				// only on OK, so Cancel keeps the old value.
				if (!IsStringNullOrEmpty(e.Cell.Value))
					form.FolderName = (string)e.Cell.Value;
				if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					e.Cell.Value = form.FolderName;
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}

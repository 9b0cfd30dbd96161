/*
 * Edits a list of setup folders, one grid row each, holding an operating system, a service pack
 * and a folder path. LoadSetupFolders turns each list entry into a row, and SaveSetupFolders
 * clears the same list object and refills it from the complete rows. Each operating-system and
 * service-pack cell has its own value list. This list is rebuilt whenever its dropdown opens, so a
 * pair already used in another row is not offered. Changing a row's operating system re-picks its
 * service pack, and the service-pack cell is enabled only while that cell holds a value.
 */
namespace Dravelin.SharedGui.Forms.Specialized.Preferences
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Forms;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;

    using Dravelin.SharedCore;
    using Dravelin.SharedCore.Computer;
    using Dravelin.SharedCore.Computer.Attributes;
    using Dravelin.SharedCore.Common;
    using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Forms;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This code contains reverse engineered constructs.")]
    public class SetupFoldersGridControl : InvGrid
    {
        #region Fields

        /// <summary>
        /// These strings serve both as the data source column keys and as the translation keys for
        /// the column headers in Translate.
        /// </summary>
        private static readonly string KeyOperatingSystem = "KeyOperatingSystem";
        private static readonly string KeyServicePack = "KeyServicePack";
        private static readonly string KeySetupFolder = "KeySetupFolder";

        /// <summary>
        /// This is the list given to LoadSetupFolders, which SaveSetupFolders overwrites in place;
        /// while it is null, saving does nothing.
        /// </summary>
        private SetupFoldersList setupFolders;
        private System.ComponentModel.IContainer components;
        #endregion

        public SetupFoldersGridControl()
            : base()
        {
            InitializeComponent();
        }

        protected override void InitDataSource()
        {
            base.InitDataSource();

            UltraDataSource dataSource = new UltraDataSource();

            dataSource.Band.Columns.Add(KeyOperatingSystem, typeof(OsVersion));
            dataSource.Band.Columns.Add(KeyServicePack, typeof(int));
            dataSource.Band.Columns.Add(KeySetupFolder, typeof(string));

            this.DataSource = dataSource;

            UltraGridColumn operatingSystemColumn = this.GetColumn(KeyOperatingSystem);
            operatingSystemColumn.Style = ColumnStyle.DropDownList;
            operatingSystemColumn.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            // The operating system gets 3/10 of the control width and the service pack 1/5, so a
            // 500-pixel grid gives 150 and 100. The remaining width goes to the folder column
            // through EvaluateLastColumnWidth.
            operatingSystemColumn.Width = this.Width * 3 / 10;

            UltraGridColumn servicePackColumn = this.GetColumn(KeyServicePack);
            servicePackColumn.Style = ColumnStyle.DropDownList;
            servicePackColumn.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            servicePackColumn.Width = this.Width / 5;

            UltraGridColumn setupFolderColumn = this.GetColumn(KeySetupFolder);
            setupFolderColumn.CellClickAction = CellClickAction.EditAndSelectText;
            setupFolderColumn.Style = ColumnStyle.EditButton;
            setupFolderColumn.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            this.EvaluateLastColumnWidth(KeySetupFolder);
        }

        protected override void InitEventHandlers()
        {
            base.InitEventHandlers();

            this.BeforeCellListDropDown += new CancelableCellEventHandler(this.OnCellListOpening);
            this.AfterCellListCloseUp += new CellEventHandler(this.OnCellListClosed);
            this.ClickCellButton += new CellEventHandler(this.OnCellButtonClicked);
            this.BeforeCellUpdate += new BeforeCellUpdateEventHandler(this.OnCellUpdating);
        }

        public override void Translate()
        {
            base.Translate();

            foreach (UltraGridColumn column in this.DisplayLayout.Bands[0].Columns)
            {
                column.Header.Caption = Translator.GetString(this.GetType(), column.Key);
            }
        }

        private int GetLatestSpNumber(OsVersion osVersion)
        {
            // Reads the LatestSpAttribute on the enum field that matches the value's name; a field
            // without the attribute yields 0, meaning only "no service pack".
            object[] attributes = osVersion.GetType().GetField(osVersion.ToString())
                .GetCustomAttributes(typeof(LatestSpAttribute), false);
            return (attributes != null && attributes.Length > 0) ? ((LatestSpAttribute)attributes[0]).Number : 0;
        }

        private List<int> FilterServicePacks(OsVersion osVersion, int currentSp)
        {
            // Collects the service packs that rows with this operating system already use. Rows
            // whose pack equals currentSp are skipped, so the editing row's own choice stays
            // selectable; -1 skips none.
            List<int> unavailableSps = new List<int>();

            foreach (UltraDataRow row in this.DataSource.Rows)
            {
                if (osVersion.Equals(row[KeyOperatingSystem])
                    && row[KeyServicePack] != DBNull.Value && (int)row[KeyServicePack] != currentSp)
                {
                    unavailableSps.Add((int)row[KeyServicePack]);
                }
            }
            
            int latestSp = this.GetLatestSpNumber(osVersion);
            List<int> availableSps = new List<int>();
            
            // Offers 0 through the latest pack minus the used ones. With latest 3, used packs 1
            // and 3 and currentSp 1, the 3 is excluded and the result is [0, 1, 2].
            for (int i = 0; i <= latestSp; i++)
            {
                if (!unavailableSps.Contains(i))
                {
                    availableSps.Add(i);
                }
            }

            return availableSps;
        }

        private int GetFirstAvailableServicePack(OsVersion osVersion, int currentSp)
        {
            List<int> availableSps = this.FilterServicePacks(osVersion, currentSp);
            // Returns -1 when every pack is taken.
            return availableSps.Count > 0 ? availableSps[0] : -1;
        }

        private List<OsVersion> FilterOperatingSystems(OsVersion currentOs, int currentSp)
        {
            List<OsVersion> unavailableOs = new List<OsVersion>();

            foreach (UltraDataRow row in this.DataSource.Rows)
            {
                // An operating system counts as unavailable only when another row has it and no
                // service pack remains for it under currentSp. currentOs is never excluded this
                // way.
                if (row[KeyOperatingSystem] != DBNull.Value && !currentOs.Equals(row[KeyOperatingSystem])
                    && this.FilterServicePacks((OsVersion)row[KeyOperatingSystem], currentSp).Count == 0)
                {
                    unavailableOs.Add((OsVersion)row[KeyOperatingSystem]);
                }
            }

            List<OsVersion> availableOs = new List<OsVersion>();

            // The candidates are every enum value except Unknown, in Enum.GetValues order, so the
            // first available system is the lowest-valued free one.
            foreach (OsVersion valueAsOs in Enum.GetValues(typeof(OsVersion)))
            {
                if (valueAsOs != OsVersion.Unknown && !unavailableOs.Contains(valueAsOs))
                {
                    availableOs.Add(valueAsOs);
                }
            }
            
            return availableOs;
        }

        private OsVersion GetFirstAvailableOperatingSystem(OsVersion currentOs, int currentSp)
        {
            List<OsVersion> availableOs = this.FilterOperatingSystems(currentOs, currentSp);
            // Returns Unknown when no operating system is free.
            return availableOs.Count > 0 ? availableOs[0] : OsVersion.Unknown;
        }

        private void PopulateOperatingSystems(UltraGridCell cell)
        {
            // The cast relies on AddRow having given every cell its own InvValueList.
            InvValueList valueList = (InvValueList)cell.ValueList;

            object oldValue = cell.Value;
            // The service pack is read from the data row at the grid row's index, which assumes
            // the two indexes match.
            object oldSpValue = this.DataSource.Rows[cell.Row.Index][KeyServicePack];

            valueList.ValueListItems.Clear();

            List<OsVersion> availableOs =
                this.FilterOperatingSystems(oldValue != DBNull.Value ? (OsVersion)oldValue : OsVersion.Unknown,
                oldSpValue != DBNull.Value ? (int)oldSpValue : -1);
            
            foreach (OsVersion osVersion in availableOs)
            {
                valueList.ValueListItems.Add(osVersion, Translator.GetString(osVersion));
            }
        }

        private void PopulateServicePacks(UltraGridCell cell, OsVersion osVersion)
        {
            InvValueList valueList = (InvValueList)cell.ValueList;

            object oldValue = cell.Value;

            valueList.ValueListItems.Clear();

            List<int> availableSps =
                this.FilterServicePacks(osVersion, oldValue != DBNull.Value ? (int)oldValue : -1);

            foreach (int sp in availableSps)
            {
                // Pack 0 is shown with the translated "NoSP" text rather than a digit.
                valueList.ValueListItems.Add(sp, sp == 0
                    ? Translator.GetString(this.GetType(), "NoSP") : sp.ToString());
            }
        }

        private void OnCellListOpening(object sender, CancelableCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyOperatingSystem)
            {
                // The value is read before the list is rebuilt and assigned back afterwards, so
                // the cell keeps its selection across the rebuild.
                object oldValue = e.Cell.Value;
                this.PopulateOperatingSystems(e.Cell);
                e.Cell.Value = oldValue;
            }
            else if (e.Cell.Column.Key == KeyServicePack)
            {
                object oldValue = e.Cell.Value;
                // The operating system is cast straight from the data row. The service-pack cell
                // is disabled while the row has no operating system, so its dropdown does not open
                // then.
                this.PopulateServicePacks(e.Cell, (OsVersion)this.DataSource.Rows[e.Cell.Row.Index][KeyOperatingSystem]);
                e.Cell.Value = oldValue;
            }
        }

        private void OnCellListClosed(object sender, CellEventArgs e)
        {
            // Leaving edit mode commits the chosen item before the cell value is checked below.
            this.PerformAction(UltraGridAction.ExitEditMode);

            if (e.Cell.Column.Key == KeyOperatingSystem)
            {
                // Choosing an operating system enables the row's service pack, and clearing it
                // disables the pack again.
                e.Cell.Row.Cells[KeyServicePack].Activation = e.Cell.Value != DBNull.Value
                    ? Activation.AllowEdit : Activation.Disabled;
            }
        }

        private void OnCellButtonClicked(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == KeySetupFolder)
            {
                // Edit mode is left first, so the value set from the dialog goes straight into the
                // cell.
                this.PerformAction(UltraGridAction.ExitEditMode);

                FolderBrowserDialog dialog = new FolderBrowserDialog();
                
                // An existing path preselects that folder in the dialog; cancelling leaves the
                // cell as it was.
                if (!IsStringNullOrEmpty(e.Cell.Value))
                {
                    dialog.SelectedPath = (string)e.Cell.Value;
                }

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    e.Cell.Value = dialog.SelectedPath;
                }
            }
        }

        private void OnCellUpdating(object sender, BeforeCellUpdateEventArgs e)
        {
            // This runs only when the operating-system value really changes, which includes a
            // change to or from an empty value.
            if (e.Cell.Column.Key == KeyOperatingSystem
                && ((e.Cell.Value != DBNull.Value && !e.Cell.Value.Equals(e.NewValue)) || (e.NewValue != DBNull.Value && !e.NewValue.Equals(e.Cell.Value))))
            {
                UltraDataRow row = this.DataSource.Rows[e.Cell.Row.Index];
                OsVersion osVersion = e.NewValue != DBNull.Value ? (OsVersion)e.NewValue : OsVersion.Unknown;
                object oldSpValue = row[KeyServicePack];

                // The row's pack is set to -1 before the list is rebuilt, so the rebuild treats no
                // existing pack as the current one.
                row[KeyServicePack] = -1;
                this.PopulateServicePacks(e.Cell.Row.Cells[KeyServicePack], osVersion);

                bool spFound = false;

                // The old pack is kept if the rebuilt list for the new system still offers it. For
                // example, pack 2 moving to a system whose latest is 1 is not found.
                if (oldSpValue != DBNull.Value)
                {
                    ValueListItemsCollection valueListItems = ((InvValueList)e.Cell.Row.Cells[KeyServicePack].ValueList).ValueListItems;

                    foreach (ValueListItem valueListItem in valueListItems)
                    {
                        if (oldSpValue.Equals(valueListItem.DataValue))
                        {
                            row[KeyServicePack] = oldSpValue;
                            spFound = true;
                        }
                    }
                }

                if (!spFound)
                {
                    // If the old pack is not found, the first free pack is used instead (0 in the
                    // example above); if none is free, the pack is left empty.
                    int firstAvailableSp = this.GetFirstAvailableServicePack(osVersion, -1);
                    row[KeyServicePack] = firstAvailableSp != -1 ? firstAvailableSp : (object)DBNull.Value;
                }
            }
        }

        public void AddRow()
        {
            // A new row takes the first free operating system and starts with an empty, disabled
            // service pack. When no system is free, a warning is shown instead.
            OsVersion firstAvailableOs = this.GetFirstAvailableOperatingSystem(OsVersion.Unknown, -1);
            
            if (firstAvailableOs != OsVersion.Unknown)
            {
                this.AddRow(firstAvailableOs, -1, null);
                this.UpdateHeight();
            }
            else
            {
                InvMessageBox.ShowWarning(
                    this,
                    Translator.GetString(this.GetType(), "NoAvailableOs"));
            }
        }

        private void AddRow(OsVersion osVersion, int servicePack, string setupFolder)
        {
            UltraDataRow dataRow = this.DataSource.Rows.Add();

            UltraGridCell cell = this.Rows[dataRow.Index].Cells[KeyOperatingSystem];
            // Each cell's list is seeded with only its current value so the cell can show its
            // text. The full choices are filled in when the dropdown opens.
            InvValueList osValueList = new InvValueList();
            osValueList.ValueListItems.Add(osVersion, osVersion != OsVersion.Unknown
                ? Translator.GetString(osVersion) : string.Empty);
            cell.ValueList = osValueList;
            
            cell = this.Rows[dataRow.Index].Cells[KeyServicePack];
            InvValueList spValueList = new InvValueList();
            spValueList.Appearance.TextHAlign = HAlign.Center;
            spValueList.ValueListItems.Add(servicePack, servicePack == 0
                ? Translator.GetString(this.GetType(), "NoSP") : servicePack.ToString());
            cell.ValueList = spValueList;

            cell = this.Rows[dataRow.Index].Cells[KeySetupFolder];

            // -1 and Unknown are stored as empty values, and the service-pack cell is enabled only
            // when it ends up with a value.
            cell.Row.Cells[KeyServicePack].Value = servicePack != -1 ? servicePack : (object)DBNull.Value;
            cell.Row.Cells[KeyOperatingSystem].Value = osVersion != OsVersion.Unknown ? osVersion : (object)DBNull.Value;
            cell.Value = setupFolder;
            cell.Row.Cells[KeyServicePack].Activation = cell.Row.Cells[KeyServicePack].Value != DBNull.Value
                ? Activation.AllowEdit : Activation.Disabled;
        }

        public void RemoveSelectedRows()
        {
            // The selected grid rows are mapped to data rows before any removal, since removing
            // rows shifts the indexes the mapping relies on.
            List<UltraDataRow> rowsToRemove = this.Selected.Rows.Cast<UltraGridRow>()
                .Select(row => this.DataSource.Rows[row.Index]).ToList();

            foreach (UltraDataRow dataRow in rowsToRemove)
            {
                this.DataSource.Rows.Remove(dataRow);
            }

            this.UpdateHeight();
        }

        public void LoadSetupFolders(SetupFoldersList from)
        {
            // The reference is kept for SaveSetupFolders. Entries are appended to any rows already
            // in the grid, and a null list adds none.
            this.setupFolders = from;

            if (this.setupFolders != null)
            {
                foreach (SetupFolder setupFolder in this.setupFolders)
                {
                    this.AddRow(setupFolder.OperatingSystem, setupFolder.ServicePack, setupFolder.Name);
                }
            }
            
            this.UpdateHeight();
        }

        public void SaveSetupFolders()
        {
            if (this.setupFolders != null)
            {
                // The list is cleared and refilled in place, and a row lacking any of the three
                // values is left out.
                this.setupFolders.Clear();

                if (this.DataSource.Rows.Count > 0)
                {
                    foreach (UltraDataRow dataRow in this.DataSource.Rows)
                    {
                        if (dataRow[KeyOperatingSystem] != DBNull.Value
                            && dataRow[KeyServicePack] != DBNull.Value && !IsStringNullOrEmpty(dataRow[KeySetupFolder]))
                        {
                            SetupFolder setupFolder = new SetupFolder();

                            setupFolder.OperatingSystem = (OsVersion)dataRow[KeyOperatingSystem];
                            setupFolder.ServicePack = (int)dataRow[KeyServicePack];
                            setupFolder.Name = (string)dataRow[KeySetupFolder];
                            this.setupFolders.Add(setupFolder);
                        }
                    }
                }
            }
        }

        #region Designer Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);

        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Attributes;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Application;
using Infragistics.Win;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using System.IO;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
    /// <summary>
    /// UserControl used to allow the user to edit what sources setup folders should be used.
    /// </summary>
    /// <remarks>
    /// Version 5.0 was decided to take the old process out and create a new more robust version which
    /// will really get used by people.
    /// </remarks>
    internal partial class SetupFoldersGridControl : InvGrid
    {
        /// <summary>
        /// These keys also serve as translation keys for the column headers in Translate, so
        /// renaming one changes its header lookup.
        /// </summary>
        private static readonly string KeyOperatingSystem = "KeyOperatingSystem";
        private static readonly string KeyServicePack = "KeyServicePack";
        private static readonly string KeyArchitect = "KeyArchitect";
        private static readonly string KeySetupFolder = "KeySetupFolder";

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public SetupFoldersGridControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Do initialization
        /// </summary>
        public void Initialize()
        {
            // The data source must be created before Translate, which does nothing while
            // DataSource is null.
            base.Initialize();

            InitDataSource();

            InitEventHandlers();

            Translate();
        }

        /// <summary>
        /// Translate all the column headers
        /// </summary>
        protected void Translate()
        {
            if (DataSource != null)
            {
                foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
                {
                    column.Header.Caption = Translator.GetString(GetType(), column.Key);
                    column.Header.Appearance.TextHAlign = HAlign.Center;
                    column.Header.Appearance.TextVAlign = VAlign.Middle;
                }
            }
        }
        #endregion

        #region Init Grid
        /// <summary>
        /// Init the data sources and create columns
        /// </summary>
        protected void InitDataSource()
        {
            // The columns are defined before the source is assigned, so the grid builds the band
            // from them and GetColumn can find them afterwards.
            var dataSource = new UltraDataSource();
            dataSource.Band.Columns.Add(KeyOperatingSystem, typeof(OsVersion));
            dataSource.Band.Columns.Add(KeyArchitect, typeof(OsArchitecture));
            dataSource.Band.Columns.Add(KeyServicePack, typeof(int));
            dataSource.Band.Columns.Add(KeySetupFolder, typeof(string));

            DataSource = dataSource;

            var columnOs = GetColumn(KeyOperatingSystem);
            columnOs.Style = ColumnStyle.DropDownList;
            columnOs.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            // Widths are fractions of the control width with integer division. A width of 600
            // gives 160, 120 and 60, and the folder column takes what is left.
            columnOs.Width = Width * 8 / 30;

            var columnArch = GetColumn(KeyArchitect);
            columnArch.Style = ColumnStyle.DropDownList;
            columnArch.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            columnArch.Width = Width * 6 / 30;

            var columnSp = GetColumn(KeyServicePack);
            columnSp.Style = ColumnStyle.DropDownList;
            columnSp.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            columnSp.Width = Width * 3 / 30;

            var columnFolder = GetColumn(KeySetupFolder);
            columnFolder.CellClickAction = CellClickAction.EditAndSelectText;
            columnFolder.Style = ColumnStyle.EditButton;
            columnFolder.ButtonDisplayStyle = ButtonDisplayStyle.Always;

            EvaluateLastColumnWidth(KeySetupFolder);
        }

        /// <summary>
        /// Init all the event handlers
        /// </summary>
        protected void InitEventHandlers()
        {
            base.InitEventHandlers();

            //Init Event Handlers
            BeforeCellListDropDown += OnCellListOpening;
            AfterCellListCloseUp += OnCellListClosed;
            ClickCellButton += OnCellButtonClicked;
            BeforeCellUpdate += OnCellUpdating;
        }
        #endregion

        #region Value Helpers
        /// <summary>
        /// Returns the number of the latest service pack of the specified operating system.
        /// </summary>
        /// <param name="osVersion">Operating system</param>
        /// <returns>Number read from the <see cref="LatestSpAttribute"/> of the value, 0 without one</returns>
        private int GetLatestSpNumber(OsVersion osVersion)
        {
            // Reads the attribute from the enum field by name, so osVersion must be a single named
            // member of OsVersion.
            object[] attributes = osVersion.GetType().GetField(osVersion.ToString())
                .GetCustomAttributes(typeof(LatestSpAttribute), false);
            // Returns 0 when the field has no LatestSpAttribute, which leaves only "no service
            // pack" on offer.
            return (attributes != null && attributes.Length > 0) ? ((LatestSpAttribute)attributes[0]).Number : 0;
        }

        /// <summary>
        /// Returns a list of the service pack values that should be used by the specified row.
        /// </summary>
        /// <param name="osVersion">Operating system</param>
        /// <param name="architecture">Architecture of operating system</param>
        /// <param name="currentSp">Service pack of operating system</param>
        /// <returns>List containing the service pack values to be used</returns>
        private List<int> FilterServicePacks(OsVersion osVersion, OsArchitecture architecture, int currentSp)
        {
            List<int> blackListed = new List<int>();

            List<int> whiteListed = new List<int>();

            int latestSpNumber = GetLatestSpNumber(osVersion);

            // Offers 0 through the latest number inclusive. For example, a latest value of 3 gives
            // 0, 1, 2, 3, or 0, 1, 2 for Win2K on Ia64.
            for (int i = 0; i <= latestSpNumber; i++)
            {
                //Skip numbers already used
                if (blackListed.Contains(i))
                {
                    continue;
                }

                //Skip 64 bit Advanced Server SP3
                if (osVersion == OsVersion.Win2K && architecture == OsArchitecture.Ia64 && i == 3)
                {
                    continue;
                }

                whiteListed.Add(i);
            }

            return whiteListed;
        }

        /// <summary>
        /// Retrieves the first available service pack that isn't been used yet for the specified operating system.
        /// </summary>
        /// <param name="osVersion">Operating system</param>
        /// <param name="architecture">Operating system architecture</param>
        /// <param name="currentSp">Current service pack selected for the column</param>
        /// <returns>Integer equivalent of service pack with -1 for no sp.</returns>
        private int GetFirstAvailableServicePack(OsVersion osVersion, OsArchitecture architecture, int currentSp)
        {
            List<int> whiteListed = FilterServicePacks(osVersion, architecture, currentSp);

            if (whiteListed.Count <= 0)
            {
                return -1;
            }

            return whiteListed[0];
        }

        /// <summary>
        /// Returns a list of the operating system values that should be used by the specified row.
        /// </summary>
        /// <param name="currentOs">Task currently using the operating system.</param>
        /// <param name="architecture">Current architecture for this operating system</param>
        /// <param name="currentSp">Current service pack for this operating system</param>
        /// <returns>List containing the OperatingSystem values to be used</returns>
        private List<OsVersion> FilterOperatingSystems(OsVersion currentOs, OsArchitecture architecture, int currentSp)
        {
            List<OsVersion> blackListed = new List<OsVersion>();

            List<OsVersion> whiteListed = new List<OsVersion>();

            // Enum.GetValues returns the members sorted by value, so the list, and the first
            // available OS, follow that order.
            foreach (OsVersion osVersion in Enum.GetValues(typeof(OsVersion)))
            {
                if (osVersion == OsVersion.Unknown || blackListed.Contains(osVersion) || 
                    osVersion == OsVersion.Windows2003NotSquidEnabled || osVersion == OsVersion.WindowsUsb ||
                    osVersion == OsVersion.WindowsUsbEfi || osVersion == OsVersion.WindowsSecondGeneration)
                {
                    continue;
                }

                //Add it to the white list if it's a valid item for the job
                whiteListed.Add(osVersion);
            }

            return whiteListed;
        }

        /// <summary>
        /// Retrieves the first available operating system value that isn't being used for the specified task.
        /// </summary>
        /// <param name="currentOs">Operating system that's currently selected on the column</param>
        /// <param name="architecture">Architecture of the operating system</param>
        /// <param name="currentSp">Service pack of the operating sytem</param>
        /// <returns>OsVersion.Unknown if no valid operating system is available.</returns>
        private OsVersion GetFirstAvailableOperatingSystem(OsVersion currentOs, OsArchitecture architecture, int currentSp)
        {
            List<OsVersion> whiteListed = FilterOperatingSystems(currentOs, architecture, currentSp);

            if (whiteListed.Count <= 0)
            {
                return OsVersion.Unknown;
            }

            return whiteListed[0];
        }
        #endregion

        #region Populate ValueLists

        /// <summary>
        /// Populate the drop down list of available operating systems.
        /// </summary>
        /// <param name="cell">Cell with the operating systems to populate</param>
        private void PopulateOperatingSystems(UltraGridCell cell)
        {
            // The cell's ValueList must be an InvValueList, which AddRow assigns to every row.
            InvValueList valueList = (InvValueList)cell.ValueList;

            //Save this value since we wipe it out
            object value = cell.Value;
            // This relies on the grid row index matching the data source row index.
            object servicePackValue = DataSource.Rows[cell.Row.Index][KeyServicePack];
            object architectValue = DataSource.Rows[cell.Row.Index][KeyArchitect];

            //Wipe out the value...
            valueList.ValueListItems.Clear();

            // An empty cell falls back to Unknown, x64 and -1 respectively.
            List<OsVersion> whiteList = FilterOperatingSystems(
                value != DBNull.Value ? (OsVersion)value : OsVersion.Unknown,
                architectValue != DBNull.Value ? (OsArchitecture)architectValue : OsArchitecture.x64,
                servicePackValue != DBNull.Value ? (int)servicePackValue : -1);

            foreach (OsVersion osVersion in whiteList)
            {
                valueList.ValueListItems.Add(osVersion, Translator.GetString(osVersion));
            }
        }

        /// <summary>
        /// Populates the architecture values.
        /// </summary>
        /// <param name="cell">Cell containing the value list</param>
        /// <param name="osVersion">Operating system</param>
        private static void PopulateArchitecture(UltraGridCell cell, OsVersion osVersion)
        {
            InvValueList valueList = (InvValueList)cell.ValueList;

            //Wipe out the value...
            valueList.ValueListItems.Clear();

            foreach (OsArchitecture arch in Enum.GetValues(typeof(OsArchitecture)))
            {
                //Don't add ia64 except for windows 7
                if ((osVersion != OsVersion.Windows7 && osVersion != OsVersion.WindowsServer2008R2) && arch == OsArchitecture.Ia64)
                {
                    continue;
                }

                valueList.ValueListItems.Add(arch, arch.ToString());
            }

            //Ensure the value is still valid
            if (cell.Value != null)
            {
                bool valueFound = false;
                for (int i = 0; i < valueList.ValueListItems.Count; i++)
                {
                    if (valueList.ValueListItems[i].DataValue.Equals(cell.Value))
                    {
                        valueFound = true;
                    }
                }
                if (!valueFound && valueList.ValueListItems.Count > 0)
                {
                    cell.Value = valueList.ValueListItems[0].DataValue;
                }
            }
        }

        /// <summary>
        /// Populates the service packs into the drop down.
        /// </summary>
        /// <param name="cell">Cell containing the value list</param>
        /// <param name="osVersion">Operating system version</param>
        /// <param name="architecture">Operating architecture</param>
        private void PopulateServicePacks(UltraGridCell cell, OsVersion osVersion, OsArchitecture architecture)
        {
            InvValueList valueList = (InvValueList)cell.ValueList;
            object currentSp = cell.Value;

            //Wipe out the value...
            valueList.ValueListItems.Clear();

            List<int> whiteList = FilterServicePacks(osVersion, architecture,
                currentSp != DBNull.Value ? (int)currentSp : -1);

            foreach (int value in whiteList)
            {
                valueList.ValueListItems.Add(value, value == 0 ? Translator.GetString(GetType(), "NoSP") : value.ToString());
            }

            //Ensure the value is still valid
            if (cell.Value != null)
            {
                bool valueFound = false;
                for (int i = 0; i < valueList.ValueListItems.Count; i++)
                {
                    if (valueList.ValueListItems[i].DataValue.Equals(cell.Value))
                    {
                        valueFound = true;
                    }
                }
                // When the old value is not in the new list, the second entry is chosen if there
                // is one. For example, the list [0, 1, 2] gives 1 and the list [0] gives 0.
                if (!valueFound && valueList.ValueListItems.Count > 0)
                {
                    //On service pack we want to default to one level up!
                    if (valueList.ValueListItems.Count > 1)
                    {
                        cell.Value = valueList.ValueListItems[1].DataValue;
                    }
                    else
                    {
                        cell.Value = valueList.ValueListItems[0].DataValue;
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Each list is rebuilt just before it drops down, so its entries reflect the row's current
        /// OS and architecture.
        /// </summary>
        private void OnCellListOpening(object sender, CancelableCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyOperatingSystem)
            {
                //Save this value since we wipe it out
                object os = e.Cell.Value;

                // PopulateServicePacks can replace the cell value, so the value saved above is
                // written back after the list is rebuilt.
                PopulateOperatingSystems(e.Cell);

                //Restore Value
                e.Cell.Value = os;
            }
            else if (e.Cell.Column.Key == KeyServicePack)
            {
                //Save this value since we wipe it out
                object servicePack = e.Cell.Value;

                // These casts require the row to already have an operating system and an
                // architecture.
                PopulateServicePacks(e.Cell, (OsVersion)DataSource.Rows[e.Cell.Row.Index][KeyOperatingSystem],
                    (OsArchitecture)DataSource.Rows[e.Cell.Row.Index][KeyArchitect]);

                //Restore Value
                e.Cell.Value = servicePack;
            }
        }

        private void OnCellListClosed(object sender, CellEventArgs e)
        {
            // Leaving edit mode first commits the choice from the closed list, so e.Cell.Value
            // below holds the new selection rather than the old one.
            PerformAction(UltraGridAction.ExitEditMode);

            if (e.Cell.Column.Key == KeyOperatingSystem)
            {
                // The service pack becomes editable only once an operating system is chosen.
                e.Cell.Row.Cells[KeyServicePack].Activation = e.Cell.Value != DBNull.Value ?
                    Activation.AllowEdit : Activation.Disabled;

                //Update the architecture with the new values
                PopulateArchitecture(e.Cell.Row.Cells[KeyArchitect], (OsVersion)e.Cell.Value);

                // The architecture cell is repopulated first because that may reset its value, and
                // the service pack list built here reads that updated value.
                PopulateServicePacks(e.Cell.Row.Cells[KeyServicePack], (OsVersion)e.Cell.Value,
                    (OsArchitecture)e.Cell.Row.Cells[KeyArchitect].Value);
            }
            else if (e.Cell.Column.Key == KeyArchitect)
            {
                // Changing only the architecture leaves the OS list alone and rebuilds just the
                // service pack list.
                PopulateServicePacks(e.Cell.Row.Cells[KeyServicePack], (OsVersion)e.Cell.Row.Cells[KeyOperatingSystem].Value,
                    (OsArchitecture)e.Cell.Value);
            }
        }

        private void OnCellButtonClicked(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == KeySetupFolder)
            {
                // Leaving edit mode first commits any typed text, so a folder picked in the dialog
                // is not overwritten by a pending edit.
                PerformAction(UltraGridAction.ExitEditMode);

                OpenNetworkFolderForm frm = new OpenNetworkFolderForm();

                if (!IsStringNullOrEmpty(e.Cell.Value))
                {
                    frm.FolderName = (string)e.Cell.Value;
                }

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    e.Cell.Value = frm.FolderName;
                }
            }
        }

        /// <summary>
        /// This runs before the new value is written, so e.Cell.Value is still the old value and
        /// e.NewValue is the pending one; setting e.Cancel keeps the old value.
        /// </summary>
        private void OnCellUpdating(object sender, BeforeCellUpdateEventArgs e)
        {
            if (e.Cell.Column.Key == KeyOperatingSystem)
            {
                //If the value has changed, we need to do more checks...
                if ((e.Cell.Value != DBNull.Value && !e.Cell.Value.Equals(e.NewValue)) ||
                    (e.NewValue != DBNull.Value && !e.NewValue.Equals(e.Cell.Value)))
                {
                    //Get the row we're updating
                    UltraDataRow row = DataSource.Rows[e.Cell.Row.Index];

                    //Get the current service pack for the new Operating system we're updating to
                    OsArchitecture architecture = row[KeyArchitect] == DBNull.Value ? OsArchitecture.x64 : (OsArchitecture)row[KeyArchitect];

                    OsVersion currentOs = e.NewValue != DBNull.Value ? (OsVersion)e.NewValue : OsVersion.Unknown;

                    //Save the current service pack
                    object currentSp = row[KeyServicePack];

                    //Update the row with the newly updated service pack
                    row[KeyServicePack] = -1;

                    //Try and retain the last SP
                    bool found = false;
                    // Keeps the previous service pack when it appears in the service pack cell's
                    // current list, and otherwise falls back to the first available one.
                    if (currentSp != DBNull.Value)
                    {
                        ValueListItemsCollection items = ((InvValueList)e.Cell.Row.Cells[KeyServicePack].ValueList).ValueListItems;

                        foreach (ValueListItem item in items)
                        {
                            if (currentSp.Equals(item.DataValue))
                            {
                                row[KeyServicePack] = currentSp;
                                found = true;
                            }
                        }
                    }

                    if (!found)
                    {
                        //Get the first availble service pack
                        int availableSp = GetFirstAvailableServicePack(currentOs, architecture, -1);

                        //Update the service pack or set it to null if none were found
                        row[KeyServicePack] = availableSp != -1 ? (object)availableSp : DBNull.Value;
                    }
                }
            }
            else if (e.Cell.Column.Key == KeySetupFolder && e.NewValue != null)
            {
                // A path that does not exist on disk is rejected and the edit is cancelled, so the
                // cell keeps its previous folder.
                if (!Directory.Exists(e.NewValue.ToString()))
                {
                    InvMessageBox.ShowError(this,
                        String.Format(
                        Translator.GetString(GetType(), "messageIncorrectPath"), e.NewValue));
                    e.Cancel = true;
                }
            }
        }
        #endregion

        #region Rows Modifications
        /// <summary>
        /// Adds a row to the grid providing all the necessary initialization of it.
        /// </summary>
        public void AddRow()
        {
            // New rows use x64 and service pack 0. When no OS is available, no row is added.
            AddRow(GetFirstAvailableOperatingSystem(OsVersion.Unknown, OsArchitecture.x64, -1), OsArchitecture.x64, 0, null);
            UpdateHeight();
        }

        /// <summary>
        /// Adds a row with the specified values.
        /// </summary>
        private void AddRow(OsVersion osVersion, OsArchitecture architecture, int servicePack, string setupFolder)
        {
            // Unknown rows are never added, so saved entries with Unknown are dropped when
            // loading.
            if (osVersion == OsVersion.Unknown)
            {
                return;
            }

            UltraDataRow row = DataSource.Rows.Add();

            //Setup the Operating System column
            UltraGridCell cell = Rows[row.Index].Cells[KeyOperatingSystem];
            InvValueList valueList = new InvValueList();
            // The list starts with only the given OS. The full list is built when the drop-down
            // opens.
            valueList.ValueListItems.Add(osVersion, osVersion != OsVersion.Unknown ?
                Translator.GetString(osVersion) : string.Empty);

            cell.ValueList = valueList;

            UltraGridCell arch = Rows[row.Index].Cells[KeyArchitect];
            arch.ValueList = new InvValueList();
            // At this point the cell still holds DBNull, which matches no item, so
            // PopulateArchitecture sets it to the first entry before the next line sets the real
            // value.
            PopulateArchitecture(arch, osVersion);
            arch.Value = architecture;

            //Setup the Service Pack column
            UltraGridCell sp = Rows[row.Index].Cells[KeyServicePack];
            InvValueList spValueList = new InvValueList();
            spValueList.Appearance.TextHAlign = HAlign.Right;
            // The service pack list is seeded with just the stored value, where 0 is shown as the
            // translated "NoSP" text.
            spValueList.ValueListItems.Add(servicePack, servicePack == 0 ? Translator.GetString(GetType(), "NoSP") : servicePack.ToString());
            sp.ValueList = spValueList;

            //If present, setup the Setup Folders column
            UltraGridCell folder = Rows[row.Index].Cells[KeySetupFolder];

            //Update the values after the lists to stop dumb bugs!
            sp.Value = servicePack != -1 ? (object)servicePack : DBNull.Value;
            // The values are assigned after the value lists exist so that each one matches an item
            // in its list.
            cell.Value = osVersion != OsVersion.Unknown ? (object)osVersion : DBNull.Value;
            folder.Value = setupFolder;
            // A row loaded with service pack -1 gets DBNull here, which leaves its service pack
            // cell disabled.
            sp.Activation = sp.Value != DBNull.Value ? Activation.AllowEdit : Activation.Disabled;
        }

        /// <summary>
        /// Removes the selected rows by the user
        /// </summary>
        public void RemoveSelectedRows()
        {
            // The grid rows are mapped to data rows before anything is removed, because each
            // removal shifts the indices of the rows after it.
            List<UltraDataRow> rowsToRemove = Selected.Rows.Cast<UltraGridRow>()
                .Select(row => DataSource.Rows[row.Index]).ToList();
            foreach (UltraDataRow row in rowsToRemove)
            {
                DataSource.Rows.Remove(row);
            }

            UpdateHeight();
        }

        /// <summary>
        /// Remove the row the cell editor is currently active in.
        /// </summary>
        public void RemoveActiveRow()
        {
            // Requires an active row, because ActiveRow is read without a check.
            DataSource.Rows.RemoveAt(ActiveRow.Index);

            UpdateHeight();
        }
        #endregion

        #region Load/Save Methods
        /// <summary>
        /// Loads the setup folders from the user settings.
        /// </summary>
        public void LoadSetupFolders()
        {
            // The same lock guards loading and saving of the shared settings list.
            lock (UserSettings.Current.SetupFoldersLock)
            {
                if (UserSettings.Current.SetupFolders != null)
                {
                    foreach (SetupFolder setupFolder in UserSettings.Current.SetupFolders)
                    {
                        AddRow(setupFolder.OperatingSystem, setupFolder.Architecture, setupFolder.ServicePack, setupFolder.Name);
                    }
                    UpdateHeight();
                }
            }
        }

        /// <summary>
        /// Saves the setup folder mappings to the user settings.
        /// </summary>
        public void SaveSetupFolders()
        {
            lock (UserSettings.Current.SetupFoldersLock)
            {
                // An empty grid stores null rather than an empty list. When every row is
                // incomplete, the result is an empty list instead.
                if (DataSource.Rows.Count > 0)
                {
                    if (UserSettings.Current.SetupFolders == null)
                    {
                        UserSettings.Current.SetupFolders = new SetupFoldersList();
                    }
                    else
                    {
                        // The existing list is reused and emptied, and only rows with an OS, a
                        // service pack and a folder are added back.
                        UserSettings.Current.SetupFolders.Clear();
                    }
                    foreach (UltraDataRow row in DataSource.Rows)
                    {
                        //Only save if we have complete info
                        if (row[KeyOperatingSystem] != DBNull.Value && row[KeyServicePack] != DBNull.Value &&
                                    !IsStringNullOrEmpty(row[KeySetupFolder]))
                        {
                            SetupFolder setupFolder = new SetupFolder();
                            setupFolder.OperatingSystem = (OsVersion)row[KeyOperatingSystem];
                            // The architecture is not checked above. Rows created through AddRow
                            // always have one set.
                            setupFolder.Architecture = (OsArchitecture)row[KeyArchitect];
                            setupFolder.ServicePack = (int)row[KeyServicePack];
                            setupFolder.Name = (string)row[KeySetupFolder];

                            UserSettings.Current.SetupFolders.Add(setupFolder);
                        }
                    }
                }
                else
                {
                    UserSettings.Current.SetupFolders = null;
                }
            }
        }

        /// <summary>
        /// Make sure there are no conflicts in the data.
        /// </summary>
        /// <returns>True if the data was valid, false otherwise.</returns>
        public bool VerifyData()
        {
            bool isValid = true;

            //O(n^2)... ptui... but there's not many rows here so should be ok...
            for (int i = 0; i < Rows.Count; i++)
            {
                for (int j = i + 1; j < Rows.Count; j++)
                {
                    // Stops at the first duplicate pair. Ten rows take at most 45 comparisons.
                    if (IsEqualsRows(Rows[i], Rows[j]))
                    {
                        isValid = false;
                        break;
                    }
                }

                if (!isValid)
                {
                    break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Helper function which checks two row equality
        /// </summary>
        /// <param name="row1">first row to compare</param>
        /// <param name="row2">second row to compare</param>
        /// <returns>True if the rows are equal(all columns values are equal).False otherwise.</returns>
        private static bool IsEqualsRows(UltraGridRow row1, UltraGridRow row2)
        {
            // The setup folder is not compared, so two rows with the same OS, architecture and
            // service pack conflict even when their folders differ.
            bool isEqual = (row1.Cells[KeyOperatingSystem].Value.Equals(row2.Cells[KeyOperatingSystem].Value) &&
                           (row1.Cells[KeyServicePack].Value.Equals(row2.Cells[KeyServicePack].Value)) &&
                           (row1.Cells[KeyArchitect].Value.Equals(row2.Cells[KeyArchitect].Value)));
            return isEqual;
        }
        #endregion
    }
}

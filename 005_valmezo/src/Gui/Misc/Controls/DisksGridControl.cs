/*
 * Shows one row per logical volume of a source computer, where the user picks the volumes to
 * migrate, a target folder, and an optional smaller size in gigabytes. The SourceServer setter
 * builds the rows from the computer's disks and keeps each LogicalDisk in its row's Tag. The
 * getter writes the row values back into those same disk objects. A resize edit goes from
 * OnCellUpdated to ProcessCell, which allows shrinking only NTFS volumes, asks for confirmation
 * and clamps the value through LimitResizeRange. The reactResizeUpdate flag, and detaching
 * AfterCellUpdate, stop the control's own writes from re-entering that path. CustomInitialize must
 * run before the control is used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized.Tips;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
    /// <summary>
    /// Row data lives in an UltraDataSource whose rows each carry their LogicalDisk in Tag; grid
    /// columns are looked up through the Key* strings below.
    /// </summary>
    internal class DisksGridControl : InvGrid
    {
        public delegate void ResizeDownHandler();

        private bool resizeTyping;
        /// <summary>
        /// While false, OnCellUpdated and ProcessCell ignore resize edits; methods that write
        /// resize values themselves save this flag, clear it and restore it afterward.
        /// </summary>
        private bool reactResizeUpdate = true;
        /// <summary>
        /// Read only by InitializeDataSource to hide the folder and resize columns; the
        /// parameterized constructor sets it before CustomInitialize can run.
        /// </summary>
        private readonly bool enableDiskTargetEdit = true;
        private BalloonTip baloonMinSize;
        private readonly BalloonTip baloonNoNTFS;
        private BalloonTip baloonFlatOnly;
        private InvComputer sourceServer;
        /// <summary>
        /// When true, LimitResizeRange lets a volume shrink down to used space plus a margin;
        /// ProcessCell sets it once the user accepts the resize-down tip.
        /// </summary>
        private bool imageIsFlat;
        /// <summary>
        /// Set through Task; OnCellButtonClicked does nothing while it is null.
        /// </summary>
        private MigrationTask task;
        private System.ComponentModel.IContainer components;

        private static readonly string KeyMigrate = "KeyMigrate";
        private static readonly string KeyVolume = "KeyVolume";
        private static readonly string KeyFileSystem = "KeyFileSystem";
        private static readonly string KeySize = "KeySize";
        private static readonly string KeyFreeSpace = "KeyFreeSpace";
        private static readonly string KeyResize = "KeyResize";
        private static readonly string KeyFolder = "KeyFolder";

        private static readonly string SizeFormat = "0.00";
        private static readonly int FileSystemColumnWidth = 50;
        private static readonly int SizeColumnWidth = 57;
        private static readonly int ResizeColumnWidth = 70;
        private static readonly int FileColumnWidth = 75;

        /// <summary>
        /// Together with SizeAddition this forms the minimum margin above used space: one gigabyte
        /// plus one percent of the volume size.
        /// </summary>
        private static readonly double SizeMultiplier = 0.01;
        private static readonly double SizeAddition = 1.00;

        public event ResizeDownHandler ResizeDownSelected;

        private class VolumeComparer : System.Collections.IComparer
        {
            #region IComparer

            public int Compare(object x, object y)
            {
                //retrieve the two characters following the opening parenthesis
                //of the VolumeColumnValue string and order the volumes by them
                string volumeX = (string) ((UltraGridCell) x).Value;
                string volumeY = (string) ((UltraGridCell) y).Value;
                // If the text has no '(', IndexOf returns -1 and the first two characters are
                // compared instead.
                string volumeCharacterX = volumeX.Substring(volumeX.IndexOf('(') + 1, 2);
                string volumeCharacterY = volumeY.Substring(volumeY.IndexOf('(') + 1, 2);
                return volumeCharacterX.CompareTo(volumeCharacterY);
            }

            #endregion
        }

        private readonly System.ComponentModel.BackgroundWorker spinUpWorker = new System.ComponentModel.BackgroundWorker();
        private readonly System.ComponentModel.BackgroundWorker spinDownWorker = new System.ComponentModel.BackgroundWorker();

        public DisksGridControl()
        {
            InitializeComponent();
            baloonMinSize = new BalloonTip(this, "NTFSResizeMinSize");
            baloonNoNTFS = new BalloonTip(this, "NTFSResizeNoNTFS");
            baloonFlatOnly = new BalloonTip(this, "NTFSResizeFlatOnly");
        }

        public DisksGridControl(bool EnableDiskTargetEdit) : this()
        {
            enableDiskTargetEdit = EnableDiskTargetEdit;
        }

        #region Manage the sources

        // We should load source strings in this control
        public void CustomInitialize()
        {
            // Order matters: handlers and captions act on the columns that InitializeDataSource
            // creates.
            InitializeDataSource();
            InitEventHandlers();
            Translate();
        }

        protected void InitializeDataSource()
        {
            //must be something on datasource to initialize columns after
            UltraDataSource dataSource = new UltraDataSource();
            dataSource.Band.Columns.Add(KeyMigrate, typeof(bool));
            dataSource.Band.Columns.Add(KeyVolume, typeof(string));
            dataSource.Band.Columns.Add(KeyFileSystem, typeof(string));
            dataSource.Band.Columns.Add(KeySize, typeof(double));
            dataSource.Band.Columns.Add(KeyFreeSpace, typeof(double));
            dataSource.Band.Columns.Add(KeyResize, typeof(double));
            dataSource.Band.Columns.Add(KeyFolder, typeof(string));
            // Binding this source creates the grid columns that the GetColumn calls below need.
            DataSource = dataSource;

            GetColumn(KeyFileSystem).Width = FileSystemColumnWidth;

            //formats all columns
            UltraGridColumn ufSize = GetColumn(KeySize);
            ufSize.Format = SizeFormat;
            ufSize.Width = SizeColumnWidth;
            UltraGridColumn ufFolder = GetColumn(KeyFolder);
            ufFolder.Hidden = !enableDiskTargetEdit;
            ufFolder.Width = FileColumnWidth;
            ufFolder.CellClickAction = CellClickAction.EditAndSelectText;
            ufFolder.Style = ColumnStyle.EditButton;
            ufFolder.ButtonDisplayStyle = ButtonDisplayStyle.Always;

            UltraGridColumn ufSpace = GetColumn(KeyFreeSpace);
            ufSpace.Format = SizeFormat;
            ufSpace.Width = SizeColumnWidth;
            UltraGridColumn ufResize = GetColumn(KeyResize);
            ufResize.Hidden = !enableDiskTargetEdit;
            ufResize.CellClickAction = CellClickAction.EditAndSelectText;
            ufResize.Format = SizeFormat;
            ufResize.Width = ResizeColumnWidth;
            // Accepts up to four integer digits and one decimal; with a space prompt, empty input
            // shows as four spaces, a decimal separator and a space, which the "    , " and "    .
            // " checks elsewhere detect.
            ufResize.MaskInput = "{double:4.1}";
            // These spin buttons are drawn by the grid, but OnMouseDown handles clicks on them by
            // position.
            ufResize.Style = ColumnStyle.DoubleWithSpin;
            ufResize.PromptChar = ' ';
            EvaluateLastColumnWidth(KeyVolume);
            UltraGridColumn ufVolume = GetColumn(KeyVolume);
            // The volume column sorts with VolumeComparer rather than by plain string order.
            ufVolume.SortComparer = new VolumeComparer();
        }

        protected override void TuneControl()
        {
            base.TuneControl();
            MaxRowsCount = 8;
        }

        protected void InitEventHandlers()
        {
            KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPressed);
            AfterCellUpdate += new CellEventHandler(OnCellUpdated);
            ClickCellButton += new CellEventHandler(OnCellButtonClicked);
        }

        public void Translate()
        {
            if (DataSource != null)
            {
                // Captions are reset from the translator first, so each call adds the unit suffix
                // below exactly once.
                foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
                    column.Header.Caption = Translator.GetString(GetType(), column.Key);
            }

            // Appends the translated gigabyte unit to the three size captions, e.g. "Size, GB".
            string individual = String.Format(", {0}", Translator.GetString(VolumeSizeUnit.Gigabyte));
            GetColumn(KeySize).Header.Caption = GetColumn(KeySize).Header.Caption + individual;
            GetColumn(KeyFreeSpace).Header.Caption = GetColumn(KeyFreeSpace).Header.Caption + individual;
            GetColumn(KeyResize).Header.Caption = GetColumn(KeyResize).Header.Caption + individual;
        }
        #endregion

        /// <summary>
        /// Keeps the resize not less than used space.
        /// </summary>
        /// <param name="cell"></param>
        private void LimitResizeRange(UltraGridCell cell)
        {
            // The flag is saved and cleared so that writing the cell below does not re-enter
            // ProcessCell through AfterCellUpdate; it is restored on both exits.
            bool funcReactResizeUpdate = reactResizeUpdate;
            reactResizeUpdate = false;
            // Empty mask text in either decimal format leaves the cell untouched.
            if (cell.Text.CompareTo("    , ") == 0 ||
                cell.Text.CompareTo("    . ") == 0)
            {
                reactResizeUpdate = funcReactResizeUpdate;
                return;
            }
            // Force commit manually edited cell values.
            cell.Value = cell.Text;

            double actualSize = (double)cell.Row.Cells[KeySize].Value;
            // Used space plus margin; example: size 100 and free 40 give 1.00 + 1.00 + 60 = 62 GB.
            double minSize = SizeAddition + SizeMultiplier * actualSize + (actualSize - (double)cell.Row.Cells[KeyFreeSpace].Value);
            double maxSize;
            // For a flat image the floor is the smaller of that minimum and the full size;
            // otherwise it is the full size, so the value cannot go below the original.
            if (ImageIsFlat)
                maxSize = minSize < actualSize ? minSize : actualSize;
            else maxSize = actualSize;
            // Adds 0.01 and rounds to two decimals, so 62 becomes 62.01; any lower value is raised
            // to it.
            maxSize = Math.Round(maxSize + 0.01, 2); // Do not remove. Mandatory for calculation accuracy.

            if (((double)cell.Value) < maxSize)
                cell.Value = maxSize;

            reactResizeUpdate = funcReactResizeUpdate;
        }

        private void ProcessCell(UltraGridCell cell)
        {
            // Only user edits are processed; the flag is cleared during processing so this
            // method's own writes are not handled again.
            if (reactResizeUpdate)
            {
                if (cell.Value == null)
                    return;
                reactResizeUpdate = false;
                // Balloon anchor at the bottom of the row, three column widths left of the right
                // edge; e.g. right 400, width 70, row height 20, visible index 1 gives (191, 40).
                Point hookPoint = new Point(ClientRectangle.Right - 3 * cell.Column.Width + 1, cell.Row.Height * (cell.Row.VisibleIndex + 1));
                double actualSize = (double)cell.Row.Cells[KeySize].Value;
                // Only values below the volume size count as a resize down; an empty (DBNull) cell
                // or a larger value passes through unchanged.
                if (cell.Value != System.DBNull.Value && (double)cell.Value< actualSize)
                {
                    // An already flat image is clamped before the file-system check.
                    if (imageIsFlat)
                        LimitResizeRange(cell);

                    // Only NTFS may shrink; for any other file system the value is set back to the
                    // full size and a balloon is shown.
                    if(((LogicalDisk)((UltraDataRow)cell.Row.ListObject).Tag).FileSystem.ToUpper()=="NTFS")
                    {
                        if (!imageIsFlat)
                        {
                            // On the first shrink of a non-flat image the user is asked; accepting
                            // marks the image flat and clamps the value, and declining clears
                            // every resize down through ResetResizeDown.
                            if (TipForm.ShowTip("ResizeDownTip", true) == System.Windows.Forms.DialogResult.Yes)
                            {
                                imageIsFlat = true;
                                LimitResizeRange(cell);
                            }
                            else
                                ResetResizeDown();
                        }
                        // Raised for every NTFS shrink, whether the tip was accepted or declined.
                        ResizeDownSelected();
                    }
                    else
                    {
                        cell.Value = actualSize;
                        baloonNoNTFS.Show(hookPoint, true);
                    }
                }
                reactResizeUpdate = true;
            }
        }

        public void ClearFolderColumn()
        {
            // Sets every row's folder to the translated placeholder, which the SourceServer getter
            // turns back into an empty TargetFolder.
            foreach (Infragistics.Win.UltraWinDataSource.UltraDataRow row in DataSource.Rows)
                row.SetCellValue(KeyFolder, Translator.GetString("TargetFolder"));
        }

        /// <summary>
        /// Checks if Resize Down has been activated.
        /// </summary>
        /// <returns>True if Resize Down has been activated; false, otherwise.</returns>
        public bool HasResizeDown()
        {
            // Checks the LogicalDisk objects as last written by the SourceServer getter, not the
            // current cells; a Resize of zero means no resize.
            if (sourceServer == null)
                return false;
            if (sourceServer.PhysicalDisks == null)
                return false;
            foreach (PhysicalDisk physicalDisk in sourceServer.PhysicalDisks)
            {
                foreach (LogicalDisk logicalDisk in physicalDisk.LogicalDisks)
                {
                    if (logicalDisk.Migrate && logicalDisk.Resize != 0 && logicalDisk.Resize < logicalDisk.Size)
                        return true;
                }
            }
            return false;
        }

        public void ResetResizeDown()
        {
            reactResizeUpdate = false;
            // Reading SourceServer first commits the grid values into the disks; assigning it back
            // at the end rebuilds every row while the flag keeps ProcessCell out.
            sourceServer = SourceServer;
            foreach (PhysicalDisk physicalDisk in sourceServer.PhysicalDisks)
            {
                foreach (LogicalDisk logicalDisk in physicalDisk.LogicalDisks)
                {
                    if (logicalDisk.Migrate && logicalDisk.Resize != 0 && logicalDisk.Resize < logicalDisk.Size)
                        logicalDisk.Resize = 0;
                }
            }
            SourceServer = sourceServer;
            reactResizeUpdate = true;
        }

        internal bool ImageIsFlat
        {
            get { return imageIsFlat; }
            set { imageIsFlat = value; }
        }
        #region Builders

        private string BuildVolumeCellValue(LogicalDisk logicalDisk)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Name and Volume
            builder.Append(String.Format(" {0}   {1}", logicalDisk.Name, String.IsNullOrEmpty(logicalDisk.VolumeName) ? logicalDisk.VolumeName : "[" + logicalDisk.VolumeName + "]").Trim());
            // OS
            if (logicalDisk.ContainsOs)
            {
                builder.AppendFormat(" - {0}", Translator.GetString(logicalDisk.OsInfo.Version));
                // The service pack part is added only when nonzero, with {version} in the
                // translated text replaced by its number, followed by the architecture in
                // parentheses.
                if (logicalDisk.OsInfo.ServicePack != 0)
                    builder.AppendFormat(" {0} ({1})", Translator.GetString(GetType(), "ServicePack").Replace("{version}", logicalDisk.OsInfo.ServicePack.ToString()), logicalDisk.OsInfo.OsArchitecture);
            }
            return builder.ToString();
        }

        private void UpdateActivation(UltraDataRow row)
        {
            LogicalDisk disk = (LogicalDisk)row.Tag;
            // row.Index is the data source list index, mapped here to the grid row that shows it.
            UltraGridCell cellMigrate = Rows.GetRowWithListIndex(row.Index).Cells[KeyMigrate];
            UltraGridCell cellResize = Rows.GetRowWithListIndex(row.Index).Cells[KeyResize];
            // Resizing
            if (disk.Formatted && (bool)cellMigrate.Value &&
                (disk.FileSystem.ToUpper() == "NTFS" || disk.FileSystem.ToUpper()=="FAT32"))
                cellResize.Activation = Activation.AllowEdit;
            else
            {
                cellResize.Value = System.DBNull.Value;
                cellResize.Activation = Activation.NoEdit;
            }
            // MigrateBoot
            if (InvApplication.OsVersion == OsVersion.SbsServer2011)
            {
                if( disk.ContainsOs && disk.OsInfo.Version != OsVersion.SbsServer2011)
                {
                    cellMigrate.Activation = Activation.NoEdit;
                    cellMigrate.ToolTipText = GuiCommonStrings.GetTooltipString(GetType(), "NotMigratable");
                    cellResize.Activation = Activation.NoEdit;
                }
            }
        }
        #endregion

        #region GridEvents

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Only left clicks on the resize cell in edit mode are handled here; everything else
            // goes to the base grid.
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }

            UltraGridCell activeCell = ActiveCell;
            if (activeCell == null || activeCell.Column == null || !activeCell.IsInEditMode || activeCell.Column.Key != KeyResize)
            {
                base.OnMouseDown(e);
                return;
            }

            // Text that does not parse counts as zero.
            decimal cellValue = new decimal(0);
            try
            {
                cellValue = Convert.ToDecimal(activeCell.Text);
            }
            catch { }

            int BorderWidth = 7;
            int BorderTop = 21;
            int ActiveCellRight;
            int SpinCellLeft;
            int UpButtonTop;
            int UpButtonBottom;
            int DownButtonBottom;
            // The right edge of the resize column is the sum of the resolved widths of the first
            // six columns, less a 7-pixel border.
            ActiveCellRight = GetColumn(KeyMigrate).CellSizeResolved.Width;
            ActiveCellRight += GetColumn(KeyVolume).CellSizeResolved.Width;
            ActiveCellRight += GetColumn(KeyFileSystem).CellSizeResolved.Width;
            ActiveCellRight += GetColumn(KeySize).CellSizeResolved.Width;
            ActiveCellRight += GetColumn(KeyFreeSpace).CellSizeResolved.Width;
            ActiveCellRight += GetColumn(KeyResize).CellSizeResolved.Width;
            ActiveCellRight -= BorderWidth;

            // The spin strip is the last 15 pixels; the up button spans 9 pixels from the row's
            // offset times (height - 1) plus a 21-pixel header, and the down button the next 9;
            // e.g. offset 1 and height 20 give up 40–49, down 50–58.
            SpinCellLeft = ActiveCellRight - 15;
            UpButtonTop = (activeCell.Row.VisibleIndex - ActiveRowScrollRegion.FirstRow.Index) * (activeCell.Row.Height - 1) + BorderTop;
            UpButtonBottom = UpButtonTop + 9;
            DownButtonBottom = UpButtonBottom + 9;

            if (e.X >= SpinCellLeft && e.X <= ActiveCellRight)
            {
                if (e.Y >= UpButtonTop && e.Y <= UpButtonBottom)
                {
                    spinUp(activeCell, cellValue);
                }
                else if (e.Y > UpButtonBottom && e.Y <= DownButtonBottom)
                {
                    spinDown(activeCell, cellValue);
                }

                // Clamping runs for any click in the strip, even one that falls outside both
                // buttons.
                LimitResizeRange(activeCell);
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        private void spinUp(UltraGridCell activeCell, decimal cellValue)
        {
            // Detached so that setting the value does not run ProcessCell; decimal(1, 0, 0, false,
            // 1) is 0.1 (value 1, scale 1).
            AfterCellUpdate -= new CellEventHandler(OnCellUpdated);
            try
            {
                cellValue += new decimal(1, 0, 0, false, 1);
                activeCell.Value = cellValue;
            }
            catch { }
            AfterCellUpdate += new CellEventHandler(OnCellUpdated);
        }

        private void spinDown(UltraGridCell activeCell, decimal cellValue)
        {
            AfterCellUpdate -= new CellEventHandler(OnCellUpdated);
            try
            {
                // Steps down only while at least 0.1 remains, so the value never goes negative.
                if (cellValue >= new decimal(1, 0, 0, false, 1))
                {
                    cellValue -= new decimal(1, 0, 0, false, 1);
                    activeCell.Value = cellValue;
                }
            }
            catch { }
            AfterCellUpdate += new CellEventHandler(OnCellUpdated);
        }

        private void OnKeyPressed(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter with non-empty mask text commits the typed text to Value; any other key sets
            // resizeTyping.
            if ((e.KeyChar == 13) && (((UltraGrid)sender).ActiveCell != null) && (((UltraGrid)sender).ActiveCell.Text.CompareTo("    , ") != 0) && (((UltraGrid)sender).ActiveCell.Text.CompareTo("    . ") != 0))
                ((UltraGrid)sender).ActiveCell.Value = ((UltraGrid)sender).ActiveCell.Text;
            else
                resizeTyping = true;
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            UltraGridCell activeCell = ActiveCell;
            // Only the resize cell in edit mode is handled; Backspace, Delete, the left and right
            // arrows, and every other cell go to the base handler.
            if (activeCell == null || activeCell.Column == null || !activeCell.IsInEditMode || (activeCell.Column.Key != KeyResize) ||
                e.KeyCode == System.Windows.Forms.Keys.Back || e.KeyCode == System.Windows.Forms.Keys.Delete || e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Right)
            {
                base.OnKeyDown(e);
                return;
            }

            decimal cellValue;
            try
            {
                cellValue = Convert.ToDecimal(activeCell.Text);
            }
            catch
            {
                // Text that does not parse counts as zero.
                cellValue = new decimal(0);
            }
            // Up and Down step the value by 0.1, as the spin buttons do.
            if (e.KeyValue == (int)System.Windows.Forms.Keys.Up)
                spinUp(activeCell, cellValue);
            if (e.KeyValue == (int)System.Windows.Forms.Keys.Down)
                spinDown(activeCell, cellValue);
        }

        private void OnCellChange(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyResize)
            {
                if (!this.resizeTyping)
                {
                    if (e.Cell.Text.CompareTo("    , ") != 0 && e.Cell.Text.CompareTo("    . ") != 0)
                        e.Cell.Value = e.Cell.Text;
                    this.OnCellUpdated(sender, e);
                }
                resizeTyping = false;
            }
        }

        private void OnCellUpdated(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyResize && reactResizeUpdate)
            {
                // Detached while processing so that the text commit and ProcessCell's writes do
                // not raise this handler again.
                AfterCellUpdate -= new CellEventHandler(OnCellUpdated);
                // Commits the typed text unless the mask is empty; an empty string is also
                // skipped.
                if (e.Cell.Text.CompareTo("    , ") != 0 && e.Cell.Text.CompareTo("    . ") != 0 && !String.IsNullOrEmpty(e.Cell.Text))
                    e.Cell.Value = e.Cell.Text;
                this.ProcessCell(e.Cell);
                AfterCellUpdate += new CellEventHandler(OnCellUpdated);
            }
            if (e.Cell.Column.Key == KeyMigrate)
            {
                // Toggling Migrate re-evaluates whether the row's resize cell may be edited.
                UpdateActivation((UltraDataRow)e.Cell.Row.ListObject);
            }
        }

        private void OnCellButtonClicked(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyFolder)
            {
                if (task == null)
                    return;
                //Specific storage, editing disabled
                if (task.TargetType == MigrationTask.TargetTypeCodes.SpecificStorage)
                    return;

                // Ends editing of the cell before a dialog opens and writes the cell's value.
                PerformAction(UltraGridAction.DeactivateCell);
                if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
                {
                    // For an ESX target the dialog gets the server and the row's disk; on OK the
                    // cell shows the chosen file name and GetData receives the disk.
                    OpenEsxFolderForm openForm = new OpenEsxFolderForm(task.EsxServer, ((UltraDataRow)e.Cell.Row.ListObject).Tag as LogicalDisk);
                    if (openForm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        e.Cell.Value = openForm.FileName;
                        openForm.GetData(((UltraDataRow)e.Cell.Row.ListObject).Tag as LogicalDisk);
                    }
                }
                else
                {
                    OpenNetworkFolderForm openForm = new OpenNetworkFolderForm();
                    // Otherwise a folder browser opens, preset to the current cell value when
                    // there is one.
                    if (!IsStringNullOrEmpty(e.Cell.Value))
                        openForm.FolderName = (string)e.Cell.Value;
                    if (openForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        e.Cell.Value = openForm.FolderName;
                }
            }
        }
        #endregion

        #region Public properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasDisksToMigrate
        {
            get
            {
                // True as soon as any row has Migrate checked; false for an empty grid.
                foreach (UltraDataRow row in DataSource.Rows)
                {
                    if ((bool)row[KeyMigrate])
                        return true;
                }
                return false;
            }
        }

        internal InvComputer SourceServer
        {
            get
            {
                // Refresh data
                UpdateDataSource();
                foreach (UltraDataRow row in DataSource.Rows)
                {
                    // Writes each row back into its LogicalDisk: the placeholder folder becomes
                    // "", an empty resize cell becomes 0, and any other value is converted from
                    // gigabytes to bytes and cast to Int64.
                    LogicalDisk tag = (LogicalDisk)row.Tag;
                    string folder = row[KeyFolder].ToString();
                    tag.TargetFolder = folder.CompareTo(Translator.GetString("TargetFolder")) == 0 ? "" : folder;
                    tag.Migrate = (bool)row[KeyMigrate];
                    tag.Resize = (row[KeyResize] == System.DBNull.Value) ? 0 : (Int64)VolumeSizeConverter.ConvertGigabytesToBytes((double)row[KeyResize]);
                }
                // Returns the same computer object the setter received, with its disks updated in
                // place.
                return sourceServer;
            }

            set
            {
                // Called when image is loaded
                sourceServer = value;
                // Rows are cleared even when the new value is null, which leaves an empty grid.
                DataSource.Rows.Clear();
                if (sourceServer != null && sourceServer.PhysicalDisks != null)
                {
                    // Sort
                    sourceServer.PhysicalDisks.Sort(CompareDisksByIndex);
                    foreach (PhysicalDisk physicalDisk in sourceServer.PhysicalDisks)
                    {
                        // Sort
                        physicalDisk.LogicalDisks.Sort(CompareVolumesByLetter);
                        foreach (LogicalDisk logicalDisk in physicalDisk.LogicalDisks)
                        {
                            UltraDataRow row = DataSource.Rows.Add();
                            row[KeyVolume] = BuildVolumeCellValue(logicalDisk);
                            row[KeyMigrate] = logicalDisk.Migrate;
                            row[KeyFileSystem] = logicalDisk.FileSystem.ToUpper();
                            row[KeyFolder] = String.IsNullOrEmpty(logicalDisk.TargetFolder) ? Translator.GetString("TargetFolder") : logicalDisk.TargetFolder;
                            row[KeySize] = VolumeSizeConverter.ConvertToGigabytes(logicalDisk.Size);
                            row[KeyFreeSpace] = VolumeSizeConverter.ConvertToGigabytes(logicalDisk.FreeSpace);

                            // A zero Resize leaves the cell empty, which the getter reads back as
                            // 0.
                            if (logicalDisk.Resize != 0)
                            {
                                row[KeyResize] = VolumeSizeConverter.ConvertToGigabytes(logicalDisk.Resize);
                            }
                            row.Tag = logicalDisk;
                            // Called after Tag is set, because UpdateActivation reads the disk
                            // from the row's Tag.
                            UpdateActivation(row);
                        }
                    }
                }
                // Runs on every assignment, including null.
                UpdateHeight();
            }
        }

        public MigrationTask Task { set { task = value; } }

        public override bool Active
        {
            get { return base.Active; }

            set
            {
                // Column activation is rewritten only on an actual change, and then only for
                // columns that differ.
                if (value != base.Active)
                {
                    base.Active = value;
                    Activation activation = value ? Activation.AllowEdit : Activation.NoEdit;
                    foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
                    {
                        if (column.CellActivation != activation)
                            column.CellActivation = activation;
                    }
                }
            }    
        }
        #endregion

        #region Comparers

        /// <summary>
        /// Orders by the Name string using culture-sensitive string comparison.
        /// </summary>
        private static int CompareDisksByIndex(PhysicalDisk x, PhysicalDisk y)
        {
            return x.Name.CompareTo(y.Name);
        }

        private static int CompareVolumesByLetter(LogicalDisk x, LogicalDisk y)
        {
            return x.Name.CompareTo(y.Name);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            ResumeLayout(false);
        }
    }
}

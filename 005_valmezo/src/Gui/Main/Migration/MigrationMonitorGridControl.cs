/*
 * Shows a migration's progress in a grid with one row per state in the progress's state sequence,
 * each row holding a status image, an action text and a percentage. StartChecking fills the rows
 * from the current progress and then subscribes to ProgressChanged. Each change finds the row
 * whose Tag equals the changed item's state and rewrites it. Events raised off the UI thread are
 * passed to the UI thread with BeginInvoke before any row is touched. Initialize creates the data
 * source that the later calls read, and StopChecking removes the handler again.
 */
using System;
using System.Text;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Net;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using System.ComponentModel;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.Valmezo.Client.Common;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using System.Drawing;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration
{
    class MigrationMonitorGridControl : InvGrid
    {
        /// <summary>
        /// Matches TaskProgressChanged so that BeginInvoke can queue it on the UI thread with the
        /// changed item as its one argument.
        /// </summary>
        private delegate void ProgressStatusChanged(MigrationProgressItem progressItem);

        /// <summary>
        /// Column keys, which Translate also uses as the translation keys for the header captions.
        /// </summary>
        private static readonly string KeyStatus    = "KeyStatus";
        private static readonly string KeyAction    = "KeyAction";
        private static readonly string KeyProgress  = "KeyProgress";

        /// <summary>
        /// Fixed widths for the status and progress columns; the action column takes the remaining
        /// width through EvaluateLastColumnWidth.
        /// </summary>
        private static readonly int StateColumnWitdh    = 60;
        private static readonly int ProgressColumnWitdh = 60;

        public MigrationMonitorGridControl()
        {
            InitializeComponent();
        }

        private System.ComponentModel.IContainer components = null;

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
            this.SuspendLayout();
            // 
            // MigrationMonitorGridControl
            // 
            this.Name = "MigrationMonitorGridControl";
            this.Size = new System.Drawing.Size(500, 300);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Order matters: Translate does nothing while DataSource is null, so the data source must
        /// be built before it runs.
        /// </summary>
        public void Initialize()
        {
            base.Initialize();
            InitDataSource();
            Translate();
        }

        /// <summary>
        /// Builds the band only once. The column order status, action, progress must stay, because
        /// FillCurrentProgress writes cells by index 0, 1 and 2.
        /// </summary>
        protected void InitDataSource()
        {
            if (DataSource == null)
            {
                UltraDataSource dataSource = new UltraDataSource();
                dataSource.Band.Columns.Add(KeyStatus, typeof(Image));
                dataSource.Band.Columns.Add(KeyAction, typeof(string));
                dataSource.Band.Columns.Add(KeyProgress, typeof(string));
                
                // The columns are looked up only after binding, so that the grid has columns
                // created from the band.
                DataSource = dataSource;
                
                //align the status column text to center
                UltraGridColumn statusColumn = GetColumn(KeyStatus);
                statusColumn.Width = StateColumnWitdh;
                statusColumn.CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;

                UltraGridColumn progressColumn = GetColumn(KeyProgress);
                progressColumn.Width = ProgressColumnWitdh;
                progressColumn.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Right;

                EvaluateLastColumnWidth(KeyAction);
            }
        }

        protected void Translate()
        {
            if(DataSource != null)
            {
                foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
                {
                    column.Header.Caption = Translator.GetString(GetType(), column.Key);
                }
            }
        }

        /// <summary>
        /// A failed item with non-empty Info shows that text in place of the state name. Percentage
        /// is read on a 0 to 100 scale: 42.5 becomes 0.425, which the p1 format shows as 42.5
        /// percent with one decimal place.
        /// </summary>
        private void UpdateRow(UltraDataRow row, MigrationProgressItem progressItem)
        {
            row[KeyStatus] = GuiResources.HmbImage.Progress(progressItem.Status);
            if(progressItem.Status == MigrationProgressItemStatus.Failed && 
               !string.IsNullOrEmpty(progressItem.Info))
            {
                row[KeyAction] = progressItem.Info;
            }
            else
            {
                row[KeyAction] = Translator.GetString(progressItem.State);
            }
            row[KeyProgress] = string.Format("{0:p1}", progressItem.Percentage / 100f);
        }

        /// <summary>
        /// The first pass creates a placeholder row per state and stores the state in Tag so that
        /// later updates can find the row. The second pass applies the items that already exist; a
        /// state whose item is null keeps its placeholder.
        /// </summary>
        private void FillCurrentProgress(MigrationTaskManager taskManager)
        {
            DataSource.Rows.Clear();

            foreach (Enum state in taskManager.MigrationProgress.StatesSequence)
            {
                UltraDataRow row = DataSource.Rows.Add();
                row[0] = null; //status image
                row[1] = Translator.GetString(state); //status name
                row[2] = string.Empty;
                row.Tag = state;
            }

            MaxRowsCount = taskManager.MigrationProgress.StatesSequence.Length;
            foreach (UltraDataRow row in DataSource.Rows)
            {
                Enum state = (Enum) row.Tag;
                MigrationProgressItem progressItem = taskManager.MigrationProgress[state];
                if (progressItem != null)
                {
                    UpdateRow(row, progressItem);
                }
            }
        }

        //public

        public void StartChecking(MigrationTaskManager taskManager)
        {
            FillCurrentProgress(taskManager);
            taskManager.MigrationProgress.ProgressChanged += new MigrationProgressChangedEventHandler(OnMigrationTaskProgressChanged);
        }

        public void StopChecking(MigrationTaskManager taskManager)
        {
            // Removing with a new delegate instance still works, because delegates compare equal
            // when they have the same target and method.
            taskManager.MigrationProgress.ProgressChanged -= new MigrationProgressChangedEventHandler(OnMigrationTaskProgressChanged);
        }

        /// <summary>
        /// Linear scan that stops at the first row with an equal state; an item whose state has no
        /// row changes nothing.
        /// </summary>
        private void TaskProgressChanged(MigrationProgressItem progressItem) //migration thread or UI
        {
            foreach (UltraDataRow row in DataSource.Rows)
            {
                Enum state = (Enum)row.Tag;
                if (state.Equals(progressItem.State))
                {
                    UpdateRow(row, progressItem);
                    break;
                }
            }
        }

        private void OnMigrationTaskProgressChanged(object sender, MigrationProgressChangedEventArgs e)
        {
            // BeginInvoke returns without waiting, so the raising thread is not blocked while the
            // grid updates.
            if (InvokeRequired)
            {
                BeginInvoke(new ProgressStatusChanged(TaskProgressChanged), new object[] { e.ChangedItem }); 
                return;
            }
            TaskProgressChanged(e.ChangedItem);
        }
    }
}

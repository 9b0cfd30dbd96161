/*
 * Shows the steps of an apply operation as grid rows, each with an empty status image cell beside
 * translated step text. Initialize builds the two-column data source once and translates the
 * headers, and InitGrid then adds one row per step. Initialize resets UseVa to false, so UseVa
 * must be set after Initialize and before InitGrid, which picks the step list from it. UseVZBoost
 * decides whether the boost check step gets a row.
 */
#region using

using Dravelin.SharedCore.Common;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using System.Drawing;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
    /// <summary>
    /// Grid listing the steps of an apply operation with a status image for each.
    /// </summary>
    class ApplyProgressGridControl : Dravelin.SharedGui.Forms.InvGrid
    {

        #region ctor


        public ApplyProgressGridControl()
        {
            InitializeComponent();
        }

        private System.ComponentModel.IContainer components;

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion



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

        #region Initialization

        public void Initialize()
        {
            base.Initialize();

            useVa = false;
            InitDataSource();
            Translate();

        }

        /// <summary>
        /// Runs only while DataSource is null, so repeated Initialize calls keep the first columns.
        /// Column 0 holds the status image and column 1 the action text. InitGrid writes to these
        /// positions, so the column order here must not change.
        /// </summary>
        protected void InitDataSource()
        {
            if (this.DataSource == null)
            {
                UltraDataSource ds = new UltraDataSource();

                ds.Band.Columns.Add(ApplyProgressGridControl.KeyStatus, typeof(Image));
                ds.Band.Columns.Add(ApplyProgressGridControl.KeyAction, typeof(string));

                this.DataSource = ds;

                UltraGridColumn gridColumn;
                gridColumn = base.GetColumn(ApplyProgressGridControl.KeyStatus);
                // The status column is fixed at 60 pixels and centred, and the base class then
                // sizes the action column to take the remaining width.
                gridColumn.Width = ApplyProgressGridControl.StateColumnWitdh;
                gridColumn.CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
                base.EvaluateLastColumnWidth(ApplyProgressGridControl.KeyAction);
            }
        }

        protected void Translate()
        {
            if (this.DataSource != null)
            {
                // Captions are looked up by column key (KeyStatus, KeyAction) under this control's
                // type.
                foreach (UltraGridColumn gridColumn in this.DisplayLayout.Bands[0].Columns)
                {
                    gridColumn.Header.Caption = Translator.GetString(this.GetType(), gridColumn.Key);
                }
            }
        }

        /// <summary>
        /// Appends rows without clearing existing ones, so a second call duplicates the list. Rows
        /// cover states from 0 up to but not including Complete, and their text keys are vastate or
        /// state followed by the index, for example state3 for index 3.
        /// </summary>
        public void InitGrid()
        {
            UltraDataRow row; 
            if (useVa)
            {
                for (int idx = 0; idx < (int)VaApplyState.Complete; idx++)
                {
                    row = this.DataSource.Rows.Add();
                    row[0] = null;
                    row[1] = Translator.GetString(this.GetType(), "vastate" + idx);
                }
            }
            else
            {
                for (int idx = 0; idx < (int)ApplyState.Complete; idx++)
                {
                    // With UseVZBoost false, the CheckVZBoost index gets no row, so every later
                    // row sits one position earlier than its state index.
                    if (idx == (int)ApplyState.CheckVZBoost && UseVZBoost == false)
                        continue;
                    row = this.DataSource.Rows.Add();
                    row[0] = null;
                    row[1] = Translator.GetString(this.GetType(), "state" + idx);
                }
            }
        }
        #endregion

        #region Constants

        private static readonly string KeyStatus = "KeyStatus";
        private static readonly string KeyAction = "KeyAction";

        private static readonly int StateColumnWitdh = 60;

        #endregion



        public bool UseVa
        {
            get
            {
                return this.useVa;
            }

            set
            {
                this.useVa = value;
            }
        }

        private bool useVa;

        public bool UseVZBoost
        {
            get
            {
                return this.useVZBoost;
            }

            set
            {
                this.useVZBoost = value;
            }
        }

        /// <summary>
        /// Defaults to true, so the boost check row appears unless this is turned off before
        /// InitGrid.
        /// </summary>
        private bool useVZBoost = true;

    }
}

/*
 * Two-column Infragistics grid listing the steps of an apply operation: a status image per row and
 * a translated action caption. Initialize builds the columns once and captions the headers, then
 * InitGrid adds one row per state, picking the state set by UseVa.
 */
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls {
    class XenApplyProgressGridControl : InvGrid {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        private static readonly string KeyStatus = "KeyStatus";

        private static readonly string KeyAction = "KeyAction";

        private static readonly int StateColumnWitdh = 60;
        /// <summary>
        /// Read by InitGrid: false selects XenApplyState rows with "state" keys, true selects
        /// XenVaApplyState rows with "xenvastate" keys.
        /// </summary>
        private bool useVa;

        public XenApplyProgressGridControl() {
            // This call is required by the designer.
            useVa = false;
            InitializeComponent();
            // Add any constructor code after InitializeComponent call
        }

        public bool UseVa {
            get { return useVa; }
            set { useVa = value; }
        }

        /// <summary>
        /// Order matters: Translate only captions headers once InitDataSource has set DataSource.
        /// </summary>
        public void Initialize() {
            base.Initialize();
            InitDataSource();
            Translate();
        }

        protected void InitDataSource() {
            // Guarded so a second Initialize keeps the existing columns and rows instead of
            // rebuilding them.
            if (DataSource == null) {
                UltraDataSource uds = new UltraDataSource();
                uds.Band.Columns.Add(KeyStatus, typeof(Image));
                uds.Band.Columns.Add(KeyAction, typeof(string));

                DataSource = uds;

                UltraGridColumn stateColumn = GetColumn(KeyStatus);
                stateColumn.Width = StateColumnWitdh;
                stateColumn.CellAppearance.ImageHAlign = HAlign.Center;

                EvaluateLastColumnWidth(KeyAction);
            }
        }

        protected void Translate() {

            if (DataSource != null) {
                foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns) {
                    // Each header caption is looked up by its column key, so the keys double as
                    // translation keys.
                    column.Header.Caption = Translator.GetString(GetType(), column.Key);
                }
            }
        }

        #region Nested

        /// <summary>
        /// Needs the data source built by Initialize. One row is added per state value below
        /// Complete, so if Complete were 5, states 0 to 4 get rows; calling it again appends a
        /// second set.
        /// </summary>
        public void InitGrid() {
            if (useVa) {
                for(int i = 0; i < (int)XenVaApplyState.Complete; i++) {

                    UltraDataRow row = DataSource.Rows.Add();
                    // Index 0 is the status image column and 1 the action column, matching the
                    // order InitDataSource added them; the image starts empty.
                    row[0] = null;
                    row[1] = Translator.GetString(GetType(), "xenvastate"+i);
                }
            
            
            } else {
                for(int i = 0; i < (int)XenApplyState.Complete; i++) {
                    UltraDataRow row = DataSource.Rows.Add();
                    row[0] = null;
                    row[1] = Translator.GetString(GetType(), "state"+i);
                }
            
            }
            
        }

        #endregion

    }
}

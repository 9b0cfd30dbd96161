/*
 * Wizard step that shows the task's source-server disks in a DisksGridControl. UpdateContent gives
 * the grid the current WizardCache task and its source server and clears the Folder column before
 * the base refresh. UpdateUI enables Next only while the grid reports disks to migrate. NextAction
 * copies the grid's disk list back onto the task, has the task fill and sort its migration disks,
 * and hands the grid to MigrationOptionsControl.
 */
#region using clauses

using Dravelin.SharedCore.Common;
using Dravelin.Valmezo.Client.Gui.Misc;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps
{
    /// <summary>
    /// Summary description for SourceDisksControl.
    /// </summary>
    internal class SourceDisksControl: StepControl
    {
        #region private variables

        private DisksGridControl disksGridControl;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region consturctors and initializers

        public SourceDisksControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #endregion

        #region step protocol implementation

        protected override void InitChildControls()
        {
            // The base grid setup runs before the disk-specific CustomInitialize.
            disksGridControl.Initialize();
            disksGridControl.CustomInitialize();
        }

        public override void Translate()
        {
            labelTitle.Text = Translator.GetString( GetType(), "labelTitle" );
        }

        protected override void InitEventHandlers()
        {
            // Any cell edit in the grid is reported through OnChildControlValueChanged.
            disksGridControl.AfterCellUpdate += this.OnChildControlValueChanged;
        }

        public override void UpdateContent()
        {
            disksGridControl.SourceServer = WizardCache.Task.SourceServer;
            disksGridControl.Task = WizardCache.Task;

            //заполнить с нуля столбец Folder
            disksGridControl.ClearFolderColumn();

            base.UpdateContent();
        }

        public override void UpdateUI()
        {
            WizardCache.Buttons.Next.Enabled = disksGridControl.HasDisksToMigrate;
        }

        public override void NextAction()
        {
            // The grid's disk list is written back to the task before FillAndSortDisksForMigration
            // is called on that task.
            WizardCache.Task.SourceServer.PhysicalDisks = disksGridControl.SourceServer.PhysicalDisks;
            WizardCache.Task.FillAndSortDisksForMigration();
            // MigrationOptionsControl is given this step's grid through a static property, so it
            // shares the same disk selections.
            MigrationOptionsControl.GridControl = disksGridControl;
        }

        #endregion

        #region IContainer implementation

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }

        #endregion

        #region designer generated code

        /// <summary>
        /// We're using designer also for automatic translation. To let that work all controls will order will be also
        /// the creation order and so don't change this or take a look at how that magic works.
        /// </summary>
        private void InitializeComponent()
        {
            this.disksGridControl = new Dravelin.Valmezo.Client.Gui.Misc.Controls.DisksGridControl(false);
            ((System.ComponentModel.ISupportInitialize)(this.disksGridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // disksGridControl
            // 
            this.disksGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.disksGridControl.Location = new System.Drawing.Point(10, 120);
            this.disksGridControl.Name = "disksGridControl";
            this.disksGridControl.Size = new System.Drawing.Size(420, 100);
            this.disksGridControl.TabIndex = 0;
            // 
            // SourceDisksControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.disksGridControl);
            this.Name = "SourceDisksControl";
            this.Controls.SetChildIndex(this.labelStepsCounter, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.disksGridControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.disksGridControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

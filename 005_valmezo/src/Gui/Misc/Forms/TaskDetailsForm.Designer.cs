namespace Dravelin.Valmezo.Client.Gui.Misc.Forms {
    partial class TaskDetailsForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskDetailsForm));
            this.buttonClose = new Dravelin.SharedGui.Forms.InvButton();
            this.migrationPropertiesControl = new Dravelin.Valmezo.Client.Gui.Main.Migration.MigrationPropertiesControl();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Location = new System.Drawing.Point(602, 507);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(73, 22);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "buttonClose";
            // 
            // migrationPropertiesControl
            // 
            this.migrationPropertiesControl.AutoScroll = true;
            this.migrationPropertiesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.migrationPropertiesControl.Location = new System.Drawing.Point(0, 0);
            this.migrationPropertiesControl.MinimumSize = new System.Drawing.Size(686, 404);
            this.migrationPropertiesControl.Name = "migrationPropertiesControl";
            this.migrationPropertiesControl.Size = new System.Drawing.Size(687, 541);
            this.migrationPropertiesControl.TabIndex = 0;
            // 
            // TaskDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(687, 541);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.migrationPropertiesControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(695, 575);
            this.Name = "TaskDetailsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TaskDetailsForm";
            this.ResumeLayout(false);

        }

        #endregion

        private Dravelin.Valmezo.Client.Gui.Main.Migration.MigrationPropertiesControl migrationPropertiesControl;
        private Dravelin.SharedGui.Forms.InvButton buttonClose;
    }
}

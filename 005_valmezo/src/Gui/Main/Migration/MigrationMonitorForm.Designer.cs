namespace Dravelin.Valmezo.Client.Gui.Main.Migration
{
  partial class MigrationMonitorForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MigrationMonitorForm));
      this.buttonClose = new Dravelin.SharedGui.Forms.InvButton();
      this.buttonLog = new Dravelin.SharedGui.Forms.InvButton();
      this.panelProgress = new Dravelin.SharedGui.Forms.InvPanel();
      this.migrationMonitorGridControl = new MigrationMonitorGridControl();
      this.panelButtons = new Dravelin.SharedGui.Forms.InvPanel();
      this.buttonMore = new Dravelin.SharedGui.Forms.InvButton();
      this.panelLog = new Dravelin.SharedGui.Forms.InvPanel();
      this.splitterLog = new Dravelin.SharedGui.Forms.InvSplitter();
      this.textLog = new Dravelin.SharedGui.Forms.InvTextBox();
      this.panelRCCTimeout = new Dravelin.SharedGui.Forms.InvPanel();
      this.splitterRCCTimeout = new Dravelin.SharedGui.Forms.InvSplitter();
      this.labelRCCTimeout = new Dravelin.SharedGui.Forms.InvLabel();
      this.buttonPause = new Dravelin.SharedGui.Forms.InvButton();
      this.labelTotalTime = new Dravelin.SharedGui.Forms.InvLabel();
      this.panelProgress.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.migrationMonitorGridControl)).BeginInit();
      this.panelButtons.SuspendLayout();
      this.panelLog.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.textLog)).BeginInit();
      this.panelRCCTimeout.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonClose
      // 
      this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonClose.Location = new System.Drawing.Point(409, 6);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(75, 22);
      this.buttonClose.TabIndex = 0;
      this.buttonClose.Text = "buttonClose";
      // 
      // buttonLog
      // 
      this.buttonLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.buttonLog.Location = new System.Drawing.Point(10, 6);
      this.buttonLog.Name = "buttonLog";
      this.buttonLog.Size = new System.Drawing.Size(75, 22);
      this.buttonLog.TabIndex = 1;
      this.buttonLog.Text = "buttonLog";
      // 
      // panelProgress
      // 
      this.panelProgress.Controls.Add(this.migrationMonitorGridControl);
      this.panelProgress.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelProgress.Location = new System.Drawing.Point(0, 0);
      this.panelProgress.Name = "panelProgress";
      this.panelProgress.Size = new System.Drawing.Size(494, 114);
      this.panelProgress.TabIndex = 0;
      // 
      // migrationMonitorGridControl
      // 
      this.migrationMonitorGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.migrationMonitorGridControl.Location = new System.Drawing.Point(10, 10);
      this.migrationMonitorGridControl.Name = "migrationMonitorGridControl";
      this.migrationMonitorGridControl.Size = new System.Drawing.Size(474, 100);
      this.migrationMonitorGridControl.TabIndex = 0;
      // 
      // panelButtons
      // 
      this.panelButtons.Controls.Add(this.labelTotalTime);
      this.panelButtons.Controls.Add(this.buttonClose);
      this.panelButtons.Controls.Add(this.buttonLog);
      this.panelButtons.Controls.Add(this.buttonMore);
      this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelButtons.Location = new System.Drawing.Point(0, 114);
      this.panelButtons.Name = "panelButtons";
      this.panelButtons.Size = new System.Drawing.Size(494, 38);
      this.panelButtons.TabIndex = 1;
      // 
      // buttonMore
      // 
      this.buttonMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.buttonMore.Location = new System.Drawing.Point(10, 6);
      this.buttonMore.Name = "buttonMore";
      this.buttonMore.Size = new System.Drawing.Size(75, 22);
      this.buttonMore.TabIndex = 2;
      this.buttonMore.Text = "buttonMore";
      // 
      // panelLog
      // 
      this.panelLog.Controls.Add(this.splitterLog);
      this.panelLog.Controls.Add(this.textLog);
      this.panelLog.Location = new System.Drawing.Point(0, 152);
      this.panelLog.Name = "panelLog";
      this.panelLog.Size = new System.Drawing.Size(140, 110);
      this.panelLog.TabIndex = 2;
      // 
      // splitterLog
      // 
      this.splitterLog.Dock = System.Windows.Forms.DockStyle.Top;
      this.splitterLog.Enabled = false;
      this.splitterLog.Horizontal = true;
      this.splitterLog.Location = new System.Drawing.Point(0, 0);
      this.splitterLog.Name = "splitterLog";
      this.splitterLog.Size = new System.Drawing.Size(140, 3);
      this.splitterLog.TabIndex = 1;
      this.splitterLog.TabStop = false;
      // 
      // textLog
      // 
      this.textLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.textLog.Location = new System.Drawing.Point(10, 13);
      this.textLog.MaximumSize = new System.Drawing.Size(474, 100);
      this.textLog.Multiline = true;
      this.textLog.Name = "textLog";
      this.textLog.ReadOnly = true;
      this.textLog.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
      this.textLog.Size = new System.Drawing.Size(120, 87);
      this.textLog.TabIndex = 0;
      this.textLog.Text = "textLog";
      // 
      // panelRCCTimeout
      // 
      this.panelRCCTimeout.Controls.Add(this.splitterRCCTimeout);
      this.panelRCCTimeout.Controls.Add(this.labelRCCTimeout);
      this.panelRCCTimeout.Controls.Add(this.buttonPause);
      this.panelRCCTimeout.Location = new System.Drawing.Point(180, 152);
      this.panelRCCTimeout.Name = "panelRCCTimeout";
      this.panelRCCTimeout.Size = new System.Drawing.Size(260, 67);
      this.panelRCCTimeout.TabIndex = 3;
      // 
      // splitterRCCTimeout
      // 
      this.splitterRCCTimeout.Dock = System.Windows.Forms.DockStyle.Top;
      this.splitterRCCTimeout.Enabled = false;
      this.splitterRCCTimeout.Horizontal = true;
      this.splitterRCCTimeout.Location = new System.Drawing.Point(0, 0);
      this.splitterRCCTimeout.Name = "splitterRCCTimeout";
      this.splitterRCCTimeout.Size = new System.Drawing.Size(260, 3);
      this.splitterRCCTimeout.TabIndex = 4;
      this.splitterRCCTimeout.TabStop = false;
      // 
      // labelRCCTimeout
      // 
      this.labelRCCTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.labelRCCTimeout.Location = new System.Drawing.Point(10, 13);
      this.labelRCCTimeout.Name = "labelRCCTimeout";
      this.labelRCCTimeout.Size = new System.Drawing.Size(240, 15);
      this.labelRCCTimeout.TabIndex = 3;
      this.labelRCCTimeout.Text = "labelRCCTimeout";
      // 
      // buttonPause
      // 
      this.buttonPause.Location = new System.Drawing.Point(10, 34);
      this.buttonPause.Name = "buttonPause";
      this.buttonPause.Size = new System.Drawing.Size(75, 22);
      this.buttonPause.TabIndex = 2;
      this.buttonPause.Text = "buttonPause";
      // 
      // labelTotalTime
      // 
      this.labelTotalTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.labelTotalTime.Location = new System.Drawing.Point(10, 11);
      this.labelTotalTime.Name = "labelTotalTime";
      this.labelTotalTime.Size = new System.Drawing.Size(381, 15);
      this.labelTotalTime.TabIndex = 4;
      // 
      // MigrationMonitorForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.CancelButton = this.buttonClose;
      this.ClientSize = new System.Drawing.Size(494, 262);
      this.Controls.Add(this.panelRCCTimeout);
      this.Controls.Add(this.panelLog);
      this.Controls.Add(this.panelButtons);
      this.Controls.Add(this.panelProgress);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "MigrationMonitorForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "MigrationMonitorForm";
      this.panelProgress.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.migrationMonitorGridControl)).EndInit();
      this.panelButtons.ResumeLayout(false);
      this.panelLog.ResumeLayout(false);
      this.panelLog.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.textLog)).EndInit();
      this.panelRCCTimeout.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private MigrationMonitorGridControl migrationMonitorGridControl;
    private Dravelin.SharedGui.Forms.InvButton buttonClose;
    private Dravelin.SharedGui.Forms.InvButton buttonLog;
    private Dravelin.SharedGui.Forms.InvPanel panelProgress;
    private Dravelin.SharedGui.Forms.InvPanel panelButtons;
    private Dravelin.SharedGui.Forms.InvPanel panelLog;
    private Dravelin.SharedGui.Forms.InvTextBox textLog;
    private Dravelin.SharedGui.Forms.InvPanel panelRCCTimeout;
    private Dravelin.SharedGui.Forms.InvLabel labelRCCTimeout;
    private Dravelin.SharedGui.Forms.InvButton buttonPause;
    private Dravelin.SharedGui.Forms.InvButton buttonMore;
    private Dravelin.SharedGui.Forms.InvSplitter splitterLog;
    private Dravelin.SharedGui.Forms.InvSplitter splitterRCCTimeout;
    private Dravelin.SharedGui.Forms.InvLabel labelTotalTime;
  }
}

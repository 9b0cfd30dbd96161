namespace Dravelin.Valmezo.Client.Gui.Main
{
	internal partial class MainForm
	{
		private System.ComponentModel.IContainer components;
		private Dravelin.Valmezo.Client.Gui.Main.Toolbar.ToolbarControl toolbar;
		private Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser.NetworkBrowserControl networkBrowserControl;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private Dravelin.SharedGui.Forms.InvSplitContainer splitContainer;
		private Dravelin.SharedGui.Forms.InvTabControl tabControlMain;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageInformation;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageConversionTask;
		private System.Windows.Forms.WebBrowser webBrowserLicense;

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
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.tabPageInformation = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.webBrowserLicense = new System.Windows.Forms.WebBrowser();
			this.tabPageConversionTask = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.splitContainer = new Dravelin.SharedGui.Forms.InvSplitContainer();
			this.networkBrowserControl = new Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser.NetworkBrowserControl();
			this.tabControlMain = new Dravelin.SharedGui.Forms.InvTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.toolbar = new Dravelin.Valmezo.Client.Gui.Main.Toolbar.ToolbarControl();
			this.tabPageInformation.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tabControlMain)).BeginInit();
			this.tabControlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabPageInformation
			// 
			this.tabPageInformation.Controls.Add(this.webBrowserLicense);
			this.tabPageInformation.Location = new System.Drawing.Point(2, 21);
			this.tabPageInformation.Name = "tabPageInformation";
			this.tabPageInformation.Size = new System.Drawing.Size(625, 572);
			// 
			// webBrowserLicense
			// 
			this.webBrowserLicense.AllowNavigation = false;
			this.webBrowserLicense.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowserLicense.Location = new System.Drawing.Point(0, 0);
			this.webBrowserLicense.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowserLicense.Name = "webBrowserLicense";
			this.webBrowserLicense.Size = new System.Drawing.Size(625, 572);
			this.webBrowserLicense.TabIndex = 0;
			// 
			// tabPageConversionTask
			// 
			this.tabPageConversionTask.Location = new System.Drawing.Point(-10000, -10000);
			this.tabPageConversionTask.Name = "tabPageConversionTask";
			this.tabPageConversionTask.Size = new System.Drawing.Size(625, 572);
			// 
			// notifyIcon
			// 
			this.notifyIcon.Text = "notifyIcon";
			this.notifyIcon.Visible = true;
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(0, 78);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.networkBrowserControl);
			this.splitContainer.Panel1MinSize = 100;
			this.splitContainer.Panel2.Controls.Add(this.tabControlMain);
			this.splitContainer.Panel2MinSize = 100;
			this.splitContainer.Size = new System.Drawing.Size(922, 595);
			this.splitContainer.SplitterDistance = 289;
			this.splitContainer.TabIndex = 0;
			this.splitContainer.TabStop = false;
			// 
			// networkBrowserControl
			// 
			this.networkBrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.networkBrowserControl.Location = new System.Drawing.Point(0, 0);
			this.networkBrowserControl.Name = "networkBrowserControl";
			this.networkBrowserControl.Size = new System.Drawing.Size(289, 595);
			this.networkBrowserControl.TabIndex = 0;
			// 
			// tabControlMain
			// 
			appearance1.BackColor = System.Drawing.Color.FromArgb(124, 124, 124);
			appearance1.BackColor2 = System.Drawing.Color.FromArgb(64, 64, 64);
			appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance1.BorderColor = System.Drawing.Color.FromArgb(158, 158, 158);
			appearance1.ForeColor = System.Drawing.Color.White;
			this.tabControlMain.Appearance = appearance1;
			appearance2.BackColor = System.Drawing.Color.FromArgb(226, 226, 226);
			this.tabControlMain.ClientAreaAppearance = appearance2;
			this.tabControlMain.Controls.Add(this.ultraTabSharedControlsPage1);
			this.tabControlMain.Controls.Add(this.tabPageInformation);
			this.tabControlMain.Controls.Add(this.tabPageConversionTask);
			this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlMain.Location = new System.Drawing.Point(0, 0);
			this.tabControlMain.Name = "tabControlMain";
			appearance3.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
			appearance3.BackColor2 = System.Drawing.Color.FromArgb(226, 226, 226);
			appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance3.BorderColor = System.Drawing.Color.White;
			appearance3.FontData.BoldAsString = "True";
			appearance3.ForeColor = System.Drawing.Color.Black;
			this.tabControlMain.SelectedTabAppearance = appearance3;
			this.tabControlMain.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.tabControlMain.Size = new System.Drawing.Size(629, 595);
			this.tabControlMain.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.VisualStudio;
			appearance4.BackColor = System.Drawing.Color.FromArgb(52, 52, 52);
			appearance4.BackColor2 = System.Drawing.Color.FromArgb(80, 80, 80);
			appearance4.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			this.tabControlMain.TabHeaderAreaAppearance = appearance4;
			this.tabControlMain.TabIndex = 0;
			ultraTab1.TabPage = this.tabPageInformation;
			ultraTab1.Text = "tab1";
			ultraTab2.TabPage = this.tabPageConversionTask;
			ultraTab2.Text = "tab2";
			this.tabControlMain.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
				ultraTab1,
				ultraTab2});
			// 
			// ultraTabSharedControlsPage1
			// 
			this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(625, 572);
			// 
			// toolbar
			// 
			this.toolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolbar.Location = new System.Drawing.Point(0, 0);
			this.toolbar.MigrationMode = Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationMode.Batch;
			this.toolbar.Name = "toolbar";
			this.toolbar.NetworkBrowserVisible = true;
			this.toolbar.Size = new System.Drawing.Size(922, 78);
			this.toolbar.TabIndex = 0;
			this.toolbar.TabStop = false;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(922, 673);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.toolbar);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.MinimumSize = new System.Drawing.Size(930, 700);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MainForm";
			this.tabPageInformation.ResumeLayout(false);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tabControlMain)).EndInit();
			this.tabControlMain.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}

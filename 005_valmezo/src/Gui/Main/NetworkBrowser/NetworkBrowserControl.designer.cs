using Dravelin.Valmezo.Client.Gui.Misc.Controls;

namespace Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser {
	partial class NetworkBrowserControl {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        private Dravelin.SharedGui.Forms.InvTitle titleNetworkBrowser;
        private NetworkTreeControl networkTreeControl;
		private Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser.ServerInformationControl serverInformationControl;
		private Dravelin.SharedGui.Forms.InvSplitContainer splitContainer;
        private Dravelin.SharedGui.Forms.InvTabControl tabControlNetworkBrowser;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageAllSystems;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageSystemsToConvert;
        private SystemsToConvertControl systemsToConvertControl;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent() {
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.tabPageAllSystems = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.networkTreeControl = new Dravelin.Valmezo.Client.Gui.Misc.Controls.NetworkTreeControl();
            this.tabPageSystemsToConvert = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.systemsToConvertControl = new Dravelin.Valmezo.Client.Gui.Misc.Controls.SystemsToConvertControl();
            this.titleNetworkBrowser = new Dravelin.SharedGui.Forms.InvTitle();
            this.splitContainer = new Dravelin.SharedGui.Forms.InvSplitContainer();
            this.tabControlNetworkBrowser = new Dravelin.SharedGui.Forms.InvTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.serverInformationControl = new Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser.ServerInformationControl();
            this.tabPageAllSystems.SuspendLayout();
            this.tabPageSystemsToConvert.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControlNetworkBrowser)).BeginInit();
            this.tabControlNetworkBrowser.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageAllSystems
            // 
            this.tabPageAllSystems.Controls.Add(this.networkTreeControl);
            this.tabPageAllSystems.Location = new System.Drawing.Point(1, 1);
            this.tabPageAllSystems.Name = "tabPageAllSystems";
            this.tabPageAllSystems.Size = new System.Drawing.Size(273, 338);
            // 
            // networkTreeControl
            // 
            this.networkTreeControl.AllowDrop = true;
            this.networkTreeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.networkTreeControl.Location = new System.Drawing.Point(0, 0);
            this.networkTreeControl.Mode = Dravelin.Valmezo.Client.Gui.Misc.Controls.NetworkTreeMode.Disks;
            this.networkTreeControl.Name = "networkTreeControl";
            this.networkTreeControl.Size = new System.Drawing.Size(273, 338);
            this.networkTreeControl.TabIndex = 1;
            // 
            // tabPageSystemsToConvert
            // 
            this.tabPageSystemsToConvert.Controls.Add(this.systemsToConvertControl);
            this.tabPageSystemsToConvert.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageSystemsToConvert.Name = "tabPageSystemsToConvert";
            this.tabPageSystemsToConvert.Size = new System.Drawing.Size(273, 253);
            // 
            // systemsToConvertControl
            // 
            this.systemsToConvertControl.AllowDrop = true;
            this.systemsToConvertControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.systemsToConvertControl.Location = new System.Drawing.Point(0, 0);
            this.systemsToConvertControl.MinimumSize = new System.Drawing.Size(220, 0);
            this.systemsToConvertControl.Name = "systemsToConvertControl";
            this.systemsToConvertControl.Size = new System.Drawing.Size(273, 253);
            this.systemsToConvertControl.TabIndex = 2;
            // 
            // titleNetworkBrowser
            // 
            this.titleNetworkBrowser.Location = new System.Drawing.Point(0, 0);
            this.titleNetworkBrowser.Name = "titleNetworkBrowser";
            this.titleNetworkBrowser.Size = new System.Drawing.Size(275, 22);
            this.titleNetworkBrowser.TabIndex = 0;
            this.titleNetworkBrowser.Text = "titleNetworkBrowser";
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tabControlNetworkBrowser);
            this.splitContainer.Panel1.Controls.Add(this.titleNetworkBrowser);
            this.splitContainer.Panel1MinSize = 100;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.serverInformationControl);
            this.splitContainer.Panel2MinSize = 100;
            this.splitContainer.Size = new System.Drawing.Size(275, 500);
            this.splitContainer.SplitterDistance = 381;
            this.splitContainer.TabIndex = 0;
            this.splitContainer.TabStop = false;
            // 
            // tabControlNetworkBrowser
            // 
            this.tabControlNetworkBrowser.AllowDrop = true;
            this.tabControlNetworkBrowser.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabControlNetworkBrowser.Controls.Add(this.tabPageAllSystems);
            this.tabControlNetworkBrowser.Controls.Add(this.tabPageSystemsToConvert);
            this.tabControlNetworkBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlNetworkBrowser.Location = new System.Drawing.Point(0, 22);
            this.tabControlNetworkBrowser.Name = "tabControlNetworkBrowser";
            this.tabControlNetworkBrowser.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabControlNetworkBrowser.Size = new System.Drawing.Size(275, 359);
            this.tabControlNetworkBrowser.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.VisioMenu;
            this.tabControlNetworkBrowser.TabIndex = 3;
            this.tabControlNetworkBrowser.TabOrientation = Infragistics.Win.UltraWinTabs.TabOrientation.BottomLeft;
            ultraTab1.TabPage = this.tabPageAllSystems;
            ultraTab1.Text = "tabPageAllSystems";
            ultraTab2.TabPage = this.tabPageSystemsToConvert;
            ultraTab2.Text = "tabPageSystemsToConvert";
            this.tabControlNetworkBrowser.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(273, 338);
            // 
            // serverInformationControl
            // 
            this.serverInformationControl.BackColor = System.Drawing.SystemColors.Control;
            this.serverInformationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverInformationControl.Location = new System.Drawing.Point(0, 0);
            this.serverInformationControl.Name = "serverInformationControl";
            this.serverInformationControl.Size = new System.Drawing.Size(275, 115);
            this.serverInformationControl.TabIndex = 0;
            this.serverInformationControl.TabStop = false;
            // 
            // NetworkBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.splitContainer);
            this.Name = "NetworkBrowserControl";
            this.Size = new System.Drawing.Size(275, 500);
            this.tabPageAllSystems.ResumeLayout(false);
            this.tabPageSystemsToConvert.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControlNetworkBrowser)).EndInit();
            this.tabControlNetworkBrowser.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}

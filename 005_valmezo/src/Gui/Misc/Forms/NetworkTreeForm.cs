/*
 * Shows a modal picker over a network tree and hands back the object attached to the chosen node.
 * The mode given to the constructor goes into NetworkTreeControl, picks the label text and decides
 * which node type can be accepted: HyperVMachines needs InvComputer, Disks needs LogicalDisk and
 * SharedFolders needs SharedFolder. Selection handlers on both the full and the filtered tree
 * store the node's Tag and enable OK only for a matching type. A left double-click selects the
 * node and clicks the accept button.
 */
#region

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Application;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
    class NetworkTreeForm : InvForm
    {
        private IContainer components;

        private InvPanel panelButtons, panelNetworkTree;
        private InvButton buttonCancel, buttonOK;
        private NetworkTreeControl networkTreeControl;
        private InvLabel labelSelect;

        private NetworkTreeMode mode;
        private object selectedResource;

        // Overrides Dispose to clean up the component list.
        protected override void Dispose( bool disposing )
        {
            if ( disposing ) 
            {
                if ( components != null ) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout: OK and Cancel carry DialogResult values and are the form's accept and
        /// cancel buttons, so Enter and Esc close the dialog; Translate replaces the placeholder
        /// texts.
        /// </summary>
        private void InitializeComponent()
        {            
            this.panelButtons = new Dravelin.SharedGui.Forms.InvPanel();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
            this.panelNetworkTree = new Dravelin.SharedGui.Forms.InvPanel();
            this.labelSelect = new Dravelin.SharedGui.Forms.InvLabel();
            this.networkTreeControl = new Dravelin.Valmezo.Client.Gui.Misc.Controls.NetworkTreeControl();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkTreeForm));
            this.panelButtons.SuspendLayout();
            this.panelNetworkTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 290);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(284, 42);
            this.panelButtons.TabIndex = 1;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(199, 10);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(118, 10);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 22);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "buttonOK";
            // 
            // panelNetworkTree
            // 
            this.panelNetworkTree.Controls.Add(this.labelSelect);
            this.panelNetworkTree.Controls.Add(this.networkTreeControl);
            this.panelNetworkTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelNetworkTree.Location = new System.Drawing.Point(0, 0);
            this.panelNetworkTree.Name = "panelNetworkTree";
            this.panelNetworkTree.Size = new System.Drawing.Size(284, 290);
            this.panelNetworkTree.TabIndex = 0;
            // 
            // labelSelect
            // 
            this.labelSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSelect.Location = new System.Drawing.Point(10, 10);
            this.labelSelect.Name = "labelSelect";
            this.labelSelect.Size = new System.Drawing.Size(264, 15);
            this.labelSelect.TabIndex = 0;
            this.labelSelect.Text = "labelSelect";
            // 
            // networkTreeControl
            // 
            this.networkTreeControl.AllowDrop = true;
            this.networkTreeControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.networkTreeControl.Location = new System.Drawing.Point(10, 31);
            this.networkTreeControl.Name = "networkTreeControl";
            this.networkTreeControl.Size = new System.Drawing.Size(264, 249);
            this.networkTreeControl.TabIndex = 1;
            // 
            // NetworkTreeForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 332);
            this.Controls.Add(this.panelNetworkTree);
            this.Controls.Add(this.panelButtons);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(292, 366);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(250, 300);
            this.Name = "NetworkTreeForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NetworkTreeForm";
            this.panelButtons.ResumeLayout(false);
            this.panelNetworkTree.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public NetworkTreeForm()
        {            
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor sets mode; the parameterless one leaves the enum at its default
        /// value.
        /// </summary>
        public NetworkTreeForm(NetworkTreeMode mode) : this()
        {
            this.mode = mode;
        }

        #region InvForm Members

        protected override void InitChildControls()
        {
            networkTreeControl.Mode = mode;
            networkTreeControl.Initialize();
        }

        protected override void TuneForm()
        {
            // OK stays disabled until OnNodeSelecting sees a node whose Tag fits the mode.
            buttonOK.Enabled = false;
        }

        /// <summary>
        /// Both trees get the same handlers because the control may show either one; the
        /// double-click handler hit-tests whichever is current.
        /// </summary>
        protected override void InitEventHandlers()
        {
            TreeNetworkBrowser.BeforeSelect += OnNodeSelecting;
            TreeNetworkBrowser.MouseDoubleClick += OnNodeDoubleClicked;

            TreeNetworkBrowserFiltered.BeforeSelect += OnNodeSelecting;
            TreeNetworkBrowserFiltered.MouseDoubleClick += OnNodeDoubleClicked;
        }

        public override void Translate()
        {
            Text = Translator.GetString(GetType(), "Title");
            // The key follows the mode name, e.g. NetworkTreeMode.Disks gives "labelSelect_Disks".
            labelSelect.Text = Translator.GetString(GetType(), "labelSelect_" + mode);
            buttonOK.Text = GuiCommonStrings.GetButtonName("OK");
            buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
        }

        #endregion

        #region Shorthands

        private UltraTree CurrentTreeNetworkBrowser
        {
            get { return networkTreeControl.CurrentTreeNetworkBrowser; }
        }

        private UltraTree TreeNetworkBrowser
        {
            get { return networkTreeControl.TreeNetworkBrowser; }
        }

        private UltraTree TreeNetworkBrowserFiltered
        {
            get { return networkTreeControl.TreeNetworkBrowserFiltered; }
        }

        #endregion

        #region Event Handlers                        

        private void OnNodeSelecting(object sender, BeforeSelectEventArgs e)
        {
            // Only the first new selection counts; with none, OK is disabled but selectedResource
            // keeps the previous Tag.
            if (e.NewSelections != null && e.NewSelections.Count > 0)
            {
                selectedResource = e.NewSelections[0].Tag;
                // E.g. in Disks mode a LogicalDisk tag enables OK and an InvComputer tag disables
                // it; a mode outside these three never enables it.
                buttonOK.Enabled = (mode == NetworkTreeMode.HyperVMachines && selectedResource is InvComputer) ||
                                   (mode == NetworkTreeMode.Disks && selectedResource is LogicalDisk) ||
                                   (mode == NetworkTreeMode.SharedFolders && selectedResource is SharedFolder);
            }
            else
            {
                buttonOK.Enabled = false;
            }
        }

        private void OnNodeDoubleClicked(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A click outside any node does nothing; the accept click has effect only when
                // buttonOK is enabled.
                UltraTreeNode node = CurrentTreeNetworkBrowser.GetNodeFromPoint(e.X, e.Y);
                if (node != null)
                {
                    node.Selected = true;
                    AcceptButton.PerformClick();
                }
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Tag of the last node reported as selected, which may be of a type the mode rejects; rely
        /// on it only after the dialog returned OK.
        /// </summary>
        public object SelectedResource
        {
            get { return selectedResource; }
        }

        #endregion
    }
}

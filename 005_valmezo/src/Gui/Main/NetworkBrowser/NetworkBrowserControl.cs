/*
 * Hosts a tab control above a server details panel, in a horizontal split. One tab shows the
 * network tree and the other shows the list of systems queued for conversion. Selection changes in
 * both trees and in the list are routed to the server information panel. A computer can be added
 * to the conversion list from a context menu, or by dragging it from either tree onto the
 * conversion tab. The three fields below carry that drag state between mouse and drag events. The
 * splitter position is written to and read back from user settings.
 */
using System;
using System.Collections.Generic;
using Dravelin.Valmezo.Client.Common.Objects.PE;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedGui.Forms;
using Infragistics.Win.UltraWinTree;
using Dravelin.Valmezo.Client.Gui.Utils;
using Infragistics.Win.UltraWinTabControl;
using System.Drawing;
using System.Windows.Forms;

namespace Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser {
    internal partial class NetworkBrowserControl : InvUserControl {

        /// <summary>
        /// Time of the first DragOver seen over the conversion tab. Zero means no hover timer is
        /// running.
        /// </summary>
        TimeSpan beginDragOver = TimeSpan.Zero;
        /// <summary>
        /// Drag threshold box centred on the left-button press point. Empty means no drag is armed.
        /// </summary>
        Rectangle dragRect = Rectangle.Empty;
        /// <summary>
        /// Node under the last left-button press. Its Tag is the payload handed to DoDragDrop.
        /// </summary>
        UltraTreeNode dragNode;

        public NetworkBrowserControl() {
			InitializeComponent();
		}

        /// <summary>
        /// Adds every computer first and refreshes the list once at the end. An empty list only
        /// causes the refresh.
        /// </summary>
        public void SetSystemsToConvert(List<InvComputer> computerList)
        {
            foreach (InvComputer computer in computerList)
            {
                systemsToConvertControl.AddSourceServerToList(computer);
            }
            systemsToConvertControl.ListRefresh();
        }

		/// <summary>
		/// These minimum sizes replace the designer values of 100 for both panels. The min-width
		/// calculation runs last, so it reads each child's minimum width after that child has been
		/// initialized.
		/// </summary>
		protected override void InitChildControls() {
            this.networkTreeControl.Initialize();
          
            this.splitContainer.Panel1MinSize = 250;
			this.splitContainer.Panel2MinSize = 115;
			
			this.serverInformationControl.Initialize();
			this.systemsToConvertControl.Initialize();
			this.InitializeMinSizeControl();
		}

		protected override void TuneControl() {
			TreeNetworkBrowser.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			TreeNetworkBrowserFiltered.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
        }
		
		/// <summary>
		/// Both trees share one set of mouse handlers, which act on CurrentTreeNetworkBrowser
		/// rather than on the sender. The two menu items are looked up by their translated caption
		/// text.
		/// </summary>
		protected override void InitEventHandlers() {
			TreeNetworkBrowser.BeforeSelect += serverInformationControl.OnBeforeNodeSelect;
			TreeNetworkBrowserFiltered.BeforeSelect += serverInformationControl.OnBeforeNodeSelect;
			systemsToConvertControl.BeforeSelected += serverInformationControl.OnBeforeNodeSelect;

            TreeNetworkBrowser.MouseDown += OnTreeMouseDown;
            TreeNetworkBrowser.MouseUp += OnTreeMouseUp;
            TreeNetworkBrowser.MouseMove += OnTreeMouseMove;
            TreeNetworkBrowserFiltered.MouseDown += OnTreeMouseDown;
            TreeNetworkBrowserFiltered.MouseUp += OnTreeMouseUp;
            TreeNetworkBrowserFiltered.MouseMove += OnTreeMouseMove;
            tabControlNetworkBrowser.DragOver += OnTabControlNetworkBrowserDragOver;
            tabControlNetworkBrowser.DragDrop += OnTabControlNetworkBrowserDragDrop;

            tabControlNetworkBrowser.SelectedTabChanged += OnTabIndexChanged;

            networkTreeControl.GetMenuItem(Translator.GetString(typeof(NetworkTreeControl), "menuAddSystemsToConvert")).Click +=
                OnMenuAddSystemsToConvertClick;
            networkTreeControl.GetMenuItem(Translator.GetString(typeof(SystemsToConvertControl), "menuCreateConversionTask")).Click +=
                OnMenuCreateConversionTaskClick;
        }

		public override void Translate() {
			titleNetworkBrowser.Text = Translator.GetString(GetType(),  "Title");
            ToolTipManager.SetToolTip(titleNetworkBrowser, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "Caption")));
		    tabPageAllSystems.Tab.Text = Translator.GetString(GetType(), "tabPageAllSystems");
            tabPageSystemsToConvert.Tab.Text = Translator.GetString(GetType(), "tabPageSystemsToConvert");
		}
		
		/// <summary>
		/// Raises or lowers this control's minimum width to the largest child minimum width,
		/// leaving the height unchanged. For example, if the other children report a width of 0,
		/// the conversion list's designer minimum of 220 gives a minimum width of 220.
		/// </summary>
		private void InitializeMinSizeControl()
		{
		    int minWidth = 0;
            foreach (Control control in new Control[] { networkTreeControl, systemsToConvertControl, serverInformationControl})
			{
                if(control != null)
					minWidth = Math.Max(minWidth, control.MinimumSize.Width);
			}
		    if (MinimumSize.Width != minWidth)
			{
                MinimumSize = new Size(minWidth, MinimumSize.Height);
			}
		}

        #region Network Tree

        /// <summary>
        /// Whichever of the full or filtered tree the tree control reports as current; the drag
        /// handlers work on this one.
        /// </summary>
        UltraTree CurrentTreeNetworkBrowser => networkTreeControl.CurrentTreeNetworkBrowser;

        UltraTree TreeNetworkBrowser => networkTreeControl.TreeNetworkBrowser;

        UltraTree TreeNetworkBrowserFiltered => networkTreeControl.TreeNetworkBrowserFiltered;

        public NetworkTreeControl NetworkTreeControl => networkTreeControl;
        
        public SystemsToConvertControl SystemsToConvertControl => systemsToConvertControl;
        
        /// <summary>
        /// Returns the selected tree resource on the first tab, the selected computer on the
        /// conversion tab, or null if neither tab is active.
        /// </summary>
        public object SelectedResource {
            get { 
                object selected = null;
                if (tabPageAllSystems.Tab.Active)
                {
                    selected = NetworkTreeControl.SelectedResource;
                }
                else if (tabPageSystemsToConvert.Tab.Active)
                {
                    selected = SystemsToConvertControl.GetSelectedComputer();
                }

                return selected;
            }
        }

        /// <summary>
        /// The conversion list is refreshed every time its tab is selected.
        /// </summary>
        private void OnTabIndexChanged(object sender, SelectedTabChangedEventArgs e)
        {
            if (e.Tab.Equals(this.tabPageSystemsToConvert.Tab))
            {
                this.systemsToConvertControl.ListRefresh();
            }
        }

        /// <summary>
        /// Only a left press arms a drag, and only if the node under the pointer carries an
        /// InvComputer. Pressing elsewhere clears the rectangle. The box is
        /// SystemInformation.DragSize centred on the press: a 4x4 size and a press at (100,50) give
        /// a box from (98,48) to (102,52).
        /// </summary>
        private void OnTreeMouseDown(Object sender, MouseEventArgs e) {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                dragNode = CurrentTreeNetworkBrowser.GetNodeFromPoint(e.X, e.Y);
                if (dragNode != null && dragNode.Tag is InvComputer)
                {
                    var dragSize = SystemInformation.DragSize;
                    dragRect = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                }
                else
                {
                    dragRect = Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Releasing any button disarms the drag, so later mouse moves cannot start one.
        /// </summary>
        private void OnTreeMouseUp(Object sender, MouseEventArgs e)
        {
            dragRect = Rectangle.Empty;
        }

        /// <summary>
        /// A drag starts only while the left button is held, a drag is armed, and the pointer has
        /// left the threshold box. Small movements during a click therefore do not start a drag.
        /// </summary>
        private void OnTreeMouseMove(Object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left &&
                dragRect != Rectangle.Empty &&
                !dragRect.Contains(e.X, e.Y))
            {
                this.CurrentTreeNetworkBrowser.DoDragDrop(dragNode.Tag, DragDropEffects.Copy
                                                                        | DragDropEffects.Move
                                                                        | DragDropEffects.Link
                                                                        | DragDropEffects.Scroll);
            }

        }

        /// <summary>
        /// Does nothing unless the selected tree node holds an InvComputer. A computer that fails
        /// CanBeSource is not added; its own error message is shown instead.
        /// </summary>
        private void OnMenuAddSystemsToConvertClick(Object sender, EventArgs e)
        {
            if (networkTreeControl.SelectedNode == null || networkTreeControl.SelectedNode.Tag == null ||
                !(networkTreeControl.SelectedNode.Tag is InvComputer))
                return;
            InvComputer selectedComputer = (InvComputer)networkTreeControl.SelectedNode.Tag;
            if (selectedComputer.CanBeSource())
            {
                this.systemsToConvertControl.AddSourceServerToList(selectedComputer);
                this.systemsToConvertControl.ListRefresh();
            }
            else
            {
                InvMessageBox.ShowError(this, selectedComputer.GetSourceErrorMessage());
            }
        }

        /// <summary>
        /// Picks the visible tree, checking the full tree before the filtered one. Does nothing if
        /// neither tree is visible or nothing is selected, and warns if more than one node is
        /// selected. The `as` cast passes null when the single node's Tag is not a computer.
        /// </summary>
        private void OnMenuCreateConversionTaskClick(Object sender, EventArgs e)
        {
            UltraTree activeTreeBrowser = null;

            if (TreeNetworkBrowser.Visible)
            {
                activeTreeBrowser = this.TreeNetworkBrowser;
            }
            else if (TreeNetworkBrowserFiltered.Visible)
            {
                activeTreeBrowser = this.TreeNetworkBrowserFiltered;
            }
            if (activeTreeBrowser != null)
            {
                if (activeTreeBrowser.SelectedNodes == null || activeTreeBrowser.SelectedNodes.Count == 0)
                    return;
                if (activeTreeBrowser.SelectedNodes.Count > 1)
                {
                    InvMessageBox.ShowWarning(this, Translator.GetString("MW_CanSelectOnly1Server"));
                    return;
                }

                this.systemsToConvertControl.CreateConversionTask(activeTreeBrowser.SelectedNodes[0].Tag as InvComputer);
            }
        }

        /// <summary>
        /// Reacts only to drags that carry an InvComputer or InvComputerPE. The drop point arrives
        /// in screen coordinates and is converted to tab-control coordinates to find the tab. Over
        /// the conversion tab, a later DragOver more than one second after the first switches to
        /// that tab and resets the timer. For example, entering at 0 s does nothing at 0.5 s and
        /// switches at 1.2 s. Moving off the tab sets the effect to None and resets the timer.
        /// </summary>
        private void OnTabControlNetworkBrowserDragOver(Object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(InvComputer)) ||
                e.Data.GetDataPresent(typeof(InvComputerPE)))
            {

                UltraTab tabUnderCursor = this.tabControlNetworkBrowser.TabFromPoint(
                    this.tabControlNetworkBrowser.PointToClient(new Point(e.X, e.Y)));
                if (tabUnderCursor != null && tabUnderCursor.Index == this.tabPageSystemsToConvert.Tab.Index)
                {
                    e.Effect = DragDropEffects.Copy;
                    if (this.beginDragOver == TimeSpan.Zero)
                    {
                        this.beginDragOver = TimeSpan.FromTicks(DateTime.Now.Ticks);
                    }
                    else if ((TimeSpan.FromTicks(DateTime.Now.Ticks) - this.beginDragOver) > TimeSpan.FromSeconds(1))
                    {
                        this.tabControlNetworkBrowser.SelectedTab = this.tabPageSystemsToConvert.Tab;
                        this.beginDragOver = TimeSpan.Zero;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                    this.beginDragOver = TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// Tries InvComputer data first, then InvComputerPE. Only a Copy effect, which is set only
        /// over the conversion tab, adds the computer. The CanBeSource check is the same one the
        /// context menu uses.
        /// </summary>
        private void OnTabControlNetworkBrowserDragDrop(Object sender, DragEventArgs e)
        {
            InvComputer computer = (InvComputer)e.Data.GetData(typeof(InvComputer));
            if (computer == null)
            {
                computer = (InvComputerPE)e.Data.GetData(typeof(InvComputerPE));
            }
            if (computer == null)
                return;

            if (e.Effect == DragDropEffects.Copy)
            {
                if (computer.CanBeSource())
                {
                    this.systemsToConvertControl.AddSourceServerToList(computer);
                    this.systemsToConvertControl.ListRefresh();
                }
                else
                {
                    InvMessageBox.ShowError(this, computer.GetSourceErrorMessage());
                }
            }

        }
        #endregion

        /// <summary>
        /// Stores the current splitter distance and saves the settings at once.
        /// </summary>
        public void CloseSplitter()
        {
            UserSettings.Current.NetworkBrowserSplitter = this.splitContainer.SplitterDistance;
            UserSettings.Current.Save();
        }

        /// <summary>
        /// A stored value of zero means nothing was saved, so the designer distance stays. If
        /// assigning the stored value throws, the exception is logged with both values and the
        /// current distance is kept.
        /// </summary>
        public void LoadSplitter()
        {
            try
            {
                if (UserSettings.Current.NetworkBrowserSplitter != 0)
                {
                    this.splitContainer.SplitterDistance = UserSettings.Current.NetworkBrowserSplitter;
                }
            
            }
            catch (Exception ex)
            {
                Log.Error(String.Format("Incorrect Splitter Distance: {0}. Current value: {1}", UserSettings.Current.NetworkBrowserSplitter, this.splitContainer.SplitterDistance), ex);
            }
        }

    }
}

/*
 * Keeps a list of source computers that are candidates for conversion, shows it in one of two list
 * views, and turns selected entries into batch migration tasks. The lock-guarded computerList is
 * the master copy: each add, remove, import or merge writes a snapshot of it to
 * UserSettings.Current.SystemsToConvert and saves. Refreshing and filtering run on
 * BackgroundWorkers; their DoWork handlers read computerList under the lock, and their completion
 * handlers fill listSystemsToConvert or listSystemsToConvertFiltered. Every context-menu action
 * and the export work on whichever of the two lists is visible (CurrentListSystemsToConvert), and
 * FilterStatusChanged decides which one that is. Before either task-creation path adds a task,
 * GetComputerInfo logs in to the computer and reads its details. Computers can be dragged into the
 * lists and dragged out of them.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinListView;
using Dravelin.Valmezo.Client.Common.Objects.PE;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Helpers;
using Dravelin.Valmezo.Client.Properties;
using Dravelin.Valmezo.Client.Tools.Implements;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Events;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.ArcInfo;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Interfaces;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
    public class SystemsToConvertControl : InvUserControl
    {
        private ContextMenu contextMenu;
        private MenuItem menuQuickConvert;
        private MenuItem menuCreateConversionTask;
        private MenuItem menuExplore;
        private MenuItem menuRemove;
        /// <summary>
        /// True while the filtered list is the one shown; FilterStatusChanged keeps this flag and
        /// the two lists' Visible properties in step.
        /// </summary>
        private bool isFilterOn;
        /// <summary>
        /// Created lazily by FilterAllBW; runs DoComputerFiltering and then
        /// AddFilteredComputerToBrowse.
        /// </summary>
        private BackgroundWorker filterAllBW;

        /// <summary>
        /// Raised just before the context menu opens; the control subscribes to it itself to hide
        /// the Remove item while the filtered list is shown.
        /// </summary>
        public event EventHandler ContextMenuShowing;
        /// <summary>
        /// Raised asynchronously with an InvComputerEvent for the first selected computer whenever
        /// the selection changes in either list.
        /// </summary>
        public event EventHandler BeforeSelected;

        /// <summary>
        /// Created lazily by RefreshBW; runs DoListRefresh and then UpdateSystemToConvertList.
        /// </summary>
        private BackgroundWorker refreshBW;

        /// <summary>
        /// Item picked up on a left mouse press; its Tag becomes the drag payload once the pointer
        /// leaves dragRect.
        /// </summary>
        private UltraListViewItem dragItem;
        /// <summary>
        /// Drag threshold box centred on the press point; Rectangle.Empty means no drag is pending.
        /// </summary>
        private Rectangle dragRect = Rectangle.Empty;

        /// <summary>
        /// Master list of computers; the list views only hold items built from it. Every read or
        /// write goes through synchronizeComputerList because the background workers use it too.
        /// </summary>
        private readonly List<InvComputer> computerList = new List<InvComputer>();
        private readonly object synchronizeComputerList = new object();

        /// <summary>
        /// Tooltip for buttonRefreshSecondLayer; OnButtonRefreshEnabledChanged enables it only
        /// while buttonRefresh is disabled.
        /// </summary>
        private readonly InvToolTipInfo toolTipRefreshDisabled = new InvToolTipInfo(Translator.GetString(typeof(NetworkTreeControl), "buttonRefreshDisabled"));

        private IContainer components;
        private InvListView listSystemsToConvert;
        private InvPanel panelSettings;
        private InvButton buttonImport;
        private InvButton buttonExport;
        private InvTextBox textBoxFilter;
        private InvButton buttonFilterApply;
        private InvButton buttonFilterActivation;
        private InvListView listSystemsToConvertFiltered;
        private InvButton buttonRefresh;
        /// <summary>
        /// Sits at the same position as buttonRefresh and carries only the disabled-state tooltip.
        /// </summary>
        private InvButton buttonRefreshSecondLayer;

        public SystemsToConvertControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the inherited ContextMenu so the base control never shows this menu on its own; it
        /// is opened explicitly in OnListSystemsToConvertMouseClick.
        /// </summary>
        public new ContextMenu ContextMenu
        {
            get { return contextMenu; }
            set { contextMenu = value; }
        }

        #region InvUserControl Members

        protected override void InitChildControls()
        {
            base.InitChildControls();
            // Export starts enabled only if the visible list already has items.
            UpdateButtonExport();
        }

        /// <summary>
        /// Builds the menu items without text; Translate sets their captions later.
        /// </summary>
        protected override void InitContextMenu()
        {
            menuQuickConvert = new MenuItem();
            menuCreateConversionTask = new MenuItem();
            menuExplore = new MenuItem();
            menuRemove = new MenuItem();
            contextMenu = new ContextMenu(new[]
            {
                menuQuickConvert,
                menuCreateConversionTask,
                menuExplore,
                menuRemove
            });
        }

        protected override void InitEventHandlers()
        {
            menuQuickConvert.Click += OnMenuQuickConvertClick;
            menuCreateConversionTask.Click += OnMenuCreateConversionTaskClick;
            menuExplore.Click += OnMenuExploreClick;
            menuRemove.Click += OnMenuRemoveClick;

            listSystemsToConvert.DragOver += OnListSystemsToConvertDragOver;
            listSystemsToConvert.DragDrop += OnListSystemsToConvertDragDrop;

            listSystemsToConvert.MouseDown += OnListSystemsToConvertMouseDown;
            listSystemsToConvert.MouseUp += OnListSystemsToConvertMouseUp;
            listSystemsToConvert.MouseMove += OnListSystemsToConvertMouseMove;

            listSystemsToConvert.ItemSelectionChanged += OnSelectionChanged;
            listSystemsToConvert.MouseClick += OnListSystemsToConvertMouseClick;

            listSystemsToConvertFiltered.DragOver += OnListSystemsToConvertDragOver;
            listSystemsToConvertFiltered.DragDrop += OnListSystemsToConvertDragDrop;

            listSystemsToConvertFiltered.MouseDown += OnListSystemsToConvertMouseDown;
            listSystemsToConvertFiltered.MouseUp += OnListSystemsToConvertMouseUp;
            listSystemsToConvertFiltered.MouseMove += OnListSystemsToConvertMouseMove;

            listSystemsToConvertFiltered.ItemSelectionChanged += OnSelectionChanged;
            listSystemsToConvertFiltered.MouseClick += OnListSystemsToConvertMouseClick;

            buttonRefresh.Click += OnButtonRefreshClick;
            buttonRefresh.EnabledChanged += OnButtonRefreshEnabledChanged;

            buttonExport.Click += OnClickButtonExport;
            buttonImport.Click += OnClickButtonImport;
            textBoxFilter.KeyDown += OnTextBoxFilterKeyDown;
            buttonFilterApply.Click += OnButtonFilterApplyClick;
            buttonFilterActivation.Click += OnButtonFilterActivationClick;

            // The control listens to its own event so that any other subscribers and the Remove
            // visibility rule both run before the menu appears.
            ContextMenuShowing += OnContextMenuShowing;
        }

        protected override void TuneControl()
        {
            ToolTipManager.SetToolTip(buttonExport, new InvToolTipInfo(Translator.GetString(GetType(), "buttonExport")));
            buttonExport.Appearance.Image = GuiResources.HmbImage.Image("export");

            ToolTipManager.SetToolTip(buttonImport, new InvToolTipInfo(Translator.GetString(GetType(), "buttonImport")));
            buttonImport.Appearance.Image = GuiResources.HmbImage.Image("import");

            ToolTipManager.SetToolTip(buttonRefresh, new InvToolTipInfo(Translator.GetString(typeof(NetworkTreeControl), "buttonRefreshEnabled")));
            buttonRefresh.Appearance.Image = GuiResources.HmbImage.Image("refresh");

            // Starts with the disabled-refresh tooltip attached; whether it shows depends on
            // toolTipRefreshDisabled.Enabled.
            ToolTipManager.SetToolTip(buttonRefreshSecondLayer, toolTipRefreshDisabled);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Applies the initial filter state so exactly one list is visible and the filter
            // controls match it.
            FilterStatusChanged(isFilterOn);
        }

        public override void Translate()
        {
            menuQuickConvert.Text = Translator.GetString(GetType(), "menuQuickConvert");
            menuCreateConversionTask.Text = Translator.GetString(GetType(), "menuCreateConversionTask");
            menuExplore.Text = Translator.GetString(GetType(), "menuExplore");
            menuRemove.Text = Translator.GetString(GetType(), "menuRemove");
            buttonFilterApply.Text = GuiCommonStrings.GetButtonName("Apply");
        }

        #endregion

        #region Event Handlers

        private void OnListSystemsToConvertMouseClick(object sender, MouseEventArgs e)
        {
            // The menu opens only when something is already selected; a right press has already
            // adjusted the selection in OnListSystemsToConvertMouseDown.
            if (e.Button == MouseButtons.Right && CurrentListSystemsToConvert.SelectedItems.Count > 0)
            {
                EventHandler handler = ContextMenuShowing;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                // The mouse position is relative to the list, which is docked under the
                // 27-pixel-high panelSettings, so 27 is added to place the menu in this control's
                // coordinates.
                contextMenu.Show(this, new Point(e.X, e.Y + 27));
            }
        }

        /// <summary>
        /// Copies the settings of an existing batch task, chosen in QuickConvertForm, onto every
        /// selected computer and adds one new task per computer that passes the checks.
        /// </summary>
        private void OnMenuQuickConvertClick(object sender, EventArgs e)
        {
            if (CurrentListSystemsToConvert.SelectedItems.Count == 0)
            {
                return;
            }

            // Refuses when there is no migration manager, no list of batch tasks, no batch task at
            // all, or only one task and that task is still being edited. Since && binds tighter
            // than ||, the last condition is (Count == 1 && EditMode).
            if (MigrationManager.Current == null ||
                MigrationManager.Current.BatchTaskManagers == null ||
                MigrationManager.Current.BatchTaskManagers.Count < 1 ||
                MigrationManager.Current.BatchTaskManagers.Count == 1 && MigrationManager.Current.BatchTaskManagers[0].EditMode)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString("MW_QuickConvertNoTasks"));
                return;
            }

            var form = new QuickConvertForm();
            form.Initialize();
            if (form.ShowDialog() == DialogResult.OK)
            {
                Log.Info("Selected task for Quick Convert: Source=" + form.SelectedTask.SourceServer.Name + " TargetType=" + form.SelectedTask.TargetType);
                // Each computer is handled on its own: a declined duplicate question, a failed
                // info lookup or an exception skips only that computer, and the loop goes on.
                foreach (UltraListViewItem item in CurrentListSystemsToConvert.SelectedItems)
                {
                    try
                    {
                        var selectedTask = form.SelectedTask;
                        // The chosen task is cloned and its run state reset so that each new task
                        // starts from the template and not from its progress.
                        var task = (MigrationTask)selectedTask.Clone();
                        task.ResetRunProperties();

                        // The source is a clone of the list entry, so filling in disk and OS
                        // details below does not change the stored computer.
                        task.SourceServer = (InvComputer)(item.Tag as InvComputer).Clone();
                        Log.Info("QuickConvert " + task.SourceServer.Name);

                        if (IsNotStartedBatchTaskExists(task.SourceServer))
                        {
                            if (InvMessageBox.ShowQuestion(this, Translator.GetString(GetType(), "questionIfTaskExists")) != DialogResult.Yes)
                            {
                                Log.Info("QuickConvert canceled : SourceServer already Exist in Tasks");
                                continue;
                            }
                        }
                        // Needs a login and a successful info read; on failure only a warning is
                        // logged and the computer is skipped without a message box.
                        if (!GetComputerInfo(task, task.SourceServer))
                        {
                            Log.Warn("QuickConvert failed : Can't get computer info");
                            continue;
                        }

                        // Id 0 and NotStarted mark the clone as a new, unrun task.
                        task.Id = 0;
                        task.Status = MigrationTaskStatus.NotStarted;
                        task.TargetVMName = task.SourceServer.Name;

                        // Copies per-disk settings from the template to the new source's disks by
                        // matching logical disk names; disks with no matching name keep the values
                        // GetComputerInfo gave them.
                        foreach (LogicalDisk selectedLogicalDisk in selectedTask.DisksForMigration)
                        {
                            foreach (PhysicalDisk physicalDisk in task.SourceServer.PhysicalDisks)
                            {
                                foreach (LogicalDisk logicalDisk in physicalDisk.LogicalDisks)
                                {
                                    if (logicalDisk.Name == selectedLogicalDisk.Name)
                                    {
                                        logicalDisk.Migrate = selectedLogicalDisk.Migrate;
                                        logicalDisk.TargetShare = selectedLogicalDisk.TargetShare;
                                        logicalDisk.TargetFolder = selectedLogicalDisk.TargetFolder;

                                        // Only disks that already have a nonzero Resize are
                                        // recomputed; the result is at least the used space plus
                                        // one percent of the size plus a fixed 1073741824.
                                        if (logicalDisk.Resize != 0)
                                        {
                                            // Example: Size 100,000,000,000 and FreeSpace
                                            // 60,000,000,000 give 40,000,000,000 + 1,000,000,000 +
                                            // 1,073,741,824 = 42,073,741,824; a template Resize of
                                            // 50,000,000,000 is kept, while 30,000,000,000 is
                                            // raised to 42,073,741,824.
                                            long addResizeSize = logicalDisk.Size - logicalDisk.FreeSpace + (long)(logicalDisk.Size * 0.01) + 1073741824L;
                                            logicalDisk.Resize = selectedLogicalDisk.Resize > addResizeSize ? selectedLogicalDisk.Resize : addResizeSize;
                                        }

                                        logicalDisk.RdmName = selectedLogicalDisk.RdmName;
                                        logicalDisk.RdmSize = selectedLogicalDisk.RdmSize;
                                        logicalDisk.RdmTypePhysical = selectedLogicalDisk.RdmTypePhysical;
                                    }
                                }
                            }
                        }

                        // TaskChecker has the final say; a task that fails the check is silently
                        // not added.
                        var checker = new TaskChecker(task, this);
                        if (checker.CheckTask(true))
                        {
                            MigrationTaskManager taskManager = MigrationManager.Current.AddTask(task, true);
                            ((MainForm)Program.mainForm).GetBatchMigrationToolControl.AddTaskControl(taskManager);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                        InvMessageBox.ShowError(this, ex.Message);
                    }
                }
                // Refreshes once after all selected computers are processed, not once per
                // computer.
                ListRefresh();
            }
        }

        private void OnSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            if (BeforeSelected != null && e.SelectedItems != null && e.SelectedItems.Count > 0)
            {
                InvComputer selectedComputer = e.SelectedItems[0].Tag as InvComputer;
                // BeginInvoke runs the handlers asynchronously, so the selection change does not
                // wait for them. Only the first selected item is reported.
                BeforeSelected.BeginInvoke(this, new InvComputerEvent(selectedComputer), null, null);
            }
        }

        /// <summary>
        /// Needs exactly one selected computer; none does nothing, and more than one shows a
        /// warning.
        /// </summary>
        private void OnMenuCreateConversionTaskClick(object sender, EventArgs e)
        {
            if (CurrentListSystemsToConvert.SelectedItems == null || CurrentListSystemsToConvert.SelectedItems.Count == 0)
            {
                return;
            }
            if (CurrentListSystemsToConvert.SelectedItems.Count != 1)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString("MW_CanSelectOnly1Server"));
                return;
            }

            CreateConversionTask(CurrentListSystemsToConvert.SelectedItems[0].Tag as InvComputer);
        }

        /// <summary>
        /// Export follows the visible list, so with the filter on it is enabled only when the
        /// filter matched something.
        /// </summary>
        private void UpdateButtonExport()
        {
            if (CurrentListSystemsToConvert.Items.Count > 0)
            {
                buttonExport.Enabled = true;
            }
            else
            {
                buttonExport.Enabled = false;
            }
        }

        /// <summary>
        /// Builds a new batch task for one computer from the default task profile and hands it to
        /// the batch migration tool control. Returns without a task if the current task can't be
        /// unselected, no default profile exists, the user declines a duplicate, or the computer's
        /// info can't be read.
        /// </summary>
        public void CreateConversionTask(InvComputer invComputer)
        {
            if (invComputer == null)
            {
                return;
            }
            BatchMigrationToolControl batchMigrationToolControl = (Program.mainForm as MainForm).GetBatchMigrationToolControl;
            if (batchMigrationToolControl.AllowUnselectTask())
            {
                // Get default Task Profile
                TaskProfile taskProfile = TaskProfilesStorageManager.TaskProfilesStorage.GetDefaultTaskProfile();
                if (taskProfile == null)
                {
                    InvMessageBox.ShowWarning(this, Translator.GetString("MW_SelectDefaultProfile"));
                    return;
                }

                // Add new Task
                var task = new MigrationTask(MigrationMode.Batch);
                // The profile is cloned so that later edits to the task do not change the stored
                // default.
                task.TaskProfile = (TaskProfile)taskProfile.Clone();

                task.SourceServer = (InvComputer)invComputer.Clone();
                if (IsNotStartedBatchTaskExists(task.SourceServer))
                {
                    if (InvMessageBox.ShowQuestion(this, Translator.GetString(GetType(), "questionIfTaskExists")) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // Takes the first registered server whose runtime type is exactly ServerInfo;
                // instances of derived types are passed over.
                ServerInfo xendServer = null;
                foreach (ServerInfo item in ServerStorageManager.ServerStorage.Servers)
                {
                    if (item.GetType() == typeof(ServerInfo))
                    {
                        xendServer = item;
                        break;
                    }
                }

                // The XEN target is set only when the activator reports EsxEnabled and such a
                // server exists; otherwise the task keeps its defaults.
                if ((InvApplication.ProductActivator as ValmezoActivator).EsxEnabled && xendServer != null)
                {
                    task.X2VMigrationOptions.VmType = VmType.XEN;
                    task.TargetType = MigrationTask.TargetTypeCodes.XENServer;
                    task.SeparateImageFiles = true;
                    task.EsxServer = xendServer;
                }

                task.TargetVMName = task.SourceServer.Name;

                #region Get computer info and fill task

                if (!GetComputerInfo(task, task.SourceServer))
                {
                    InvMessageBox.ShowWarning(this, Translator.GetString("ME_CantGetServerInfo"));
                    return;
                }

                // Marks the "C:" volume for migration. The break leaves only the inner loop, so a
                // "C:" on each physical disk is marked.
                foreach (PhysicalDisk physicalDisk in task.SourceServer.PhysicalDisks)
                {
                    foreach (LogicalDisk logicalDisk in physicalDisk.LogicalDisks)
                    {
                        if (logicalDisk.Name == "C:")
                        {
                            logicalDisk.Migrate = true;
                            break;
                        }
                    }
                }

                batchMigrationToolControl.AddTask(task, true);

                #endregion
            }
        }

        private void OnContextMenuShowing(object sender, EventArgs e)
        {
            // Remove acts only on the unfiltered list, so it is hidden while the filtered list is
            // shown.
            menuRemove.Visible = listSystemsToConvert.Visible;
        }

        private void OnMenuExploreClick(object sender, EventArgs e)
        {
            foreach (UltraListViewItem selectedItem in CurrentListSystemsToConvert.SelectedItems)
            {
                // Opens the computer's UNC root (\\Name) in Explorer, once per selected computer.
                Process.Start("explorer.exe", @"\\" + (selectedItem.Tag as InvComputer).Name);
            }
        }

        private void OnMenuRemoveClick(object sender, EventArgs e)
        {
            // Does nothing while the filtered list is shown; this matches the menu item being
            // hidden then.
            if (listSystemsToConvert.Visible)
            {
                // The selection is copied first because Remove changes the list's Items while the
                // selection is still being walked.
                var selectedItems = new List<UltraListViewItem>();
                foreach (UltraListViewItem selectedItem in listSystemsToConvert.SelectedItems)
                {
                    selectedItems.Add(selectedItem);
                }
                foreach (UltraListViewItem selectedItem in selectedItems)
                {
                    Remove(selectedItem);
                }
                // Saves a snapshot of the reduced list and rebuilds the view without a full
                // update.
                lock (synchronizeComputerList)
                {
                    UserSettings.Current.SystemsToConvert = computerList.GetRange(0, computerList.Count);
                }
                UserSettings.Current.Save();
                ListRefresh();
            }
        }

        private void OnListSystemsToConvertDragOver(object sender, DragEventArgs e)
        {
            // Only computer payloads (InvComputer or InvComputerPE) are accepted, always as a
            // copy.
            if (e.Data.GetDataPresent(typeof(InvComputer)) || e.Data.GetDataPresent(typeof(InvComputerPE)))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void OnListSystemsToConvertDragDrop(object sender, DragEventArgs e)
        {
            // Tries the InvComputer format first and falls back to InvComputerPE; without either
            // it ignores the drop.
            InvComputer dragedObject = (InvComputer)e.Data.GetData(typeof(InvComputer));
            if (dragedObject == null)
            {
                dragedObject = (InvComputer)e.Data.GetData(typeof(InvComputerPE));
            }
            if (dragedObject == null)
            {
                return;
            }
            if (e.Effect == DragDropEffects.Copy)
            {
                // Computers that can't be a conversion source are rejected with their own error
                // message. Duplicates are dropped quietly by AddSourceServerToList.
                if (dragedObject.CanBeSource())
                {
                    AddSourceServerToList(dragedObject);
                    ListRefresh();
                }
                else
                {
                    InvMessageBox.ShowError(this, dragedObject.GetSourceErrorMessage());
                }
            }
        }

        private void OnListSystemsToConvertMouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // Starts a drag only after a left press set dragRect and the pointer then left
                // that box; this keeps small mouse jitter during a click from starting a drag.
                if ((dragRect != Rectangle.Empty) && !dragRect.Contains(e.X, e.Y))
                {
                    // The drag starts from this control with the computer object as data, so it
                    // can be dropped back onto either list or onto other targets.
                    DoDragDrop(dragItem.Tag, DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link | DragDropEffects.Scroll);
                }
            }
        }

        private void OnListSystemsToConvertMouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the button cancels any pending drag.
            dragRect = Rectangle.Empty;
        }

        private void OnListSystemsToConvertMouseDown(object sender, MouseEventArgs e)
        {
            CurrentListSystemsToConvert.PointToClient(new Point(e.X, e.Y));

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // A left press inside the list with an item selected arms a drag for the first
                // selected item.
                if ((e.X > CurrentListSystemsToConvert.DisplayRectangle.Left) && (e.X < CurrentListSystemsToConvert.DisplayRectangle.Right) && (e.Y > CurrentListSystemsToConvert.DisplayRectangle.Top) && (e.Y < CurrentListSystemsToConvert.DisplayRectangle.Bottom) && (CurrentListSystemsToConvert.SelectedItems.Count > 0))
                {
                    dragItem = CurrentListSystemsToConvert.SelectedItems[0];
                    if (dragItem != null && dragItem.Tag is InvComputer)
                    {
                        Size dragSize = SystemInformation.DragSize;
                        // Example: DragSize 4x4 and a press at (100, 50) give the box (98, 48, 4,
                        // 4); moving to x = 102 leaves it and starts the drag.
                        dragRect = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                    }
                    return;
                }
            }

            if (e.Button == MouseButtons.Right)
            {
                if ((e.X > CurrentListSystemsToConvert.DisplayRectangle.Left) &&
                    (e.X < CurrentListSystemsToConvert.DisplayRectangle.Right) &&
                    (e.Y > CurrentListSystemsToConvert.DisplayRectangle.Top) &&
                    (e.Y < CurrentListSystemsToConvert.DisplayRectangle.Bottom))
                {
                    // On a right press, a single existing selection is replaced by the item under
                    // the cursor, while a multiple selection is extended. This lets the context
                    // menu act on what was clicked.
                    if (CurrentListSystemsToConvert.SelectedItems.Count == 1)
                    {
                        CurrentListSystemsToConvert.SelectedItems.Clear();
                    }

                    UltraListViewItem item = CurrentListSystemsToConvert.ItemFromPoint(e.Location);
                    if (item != null)
                    {
                        CurrentListSystemsToConvert.SelectedItems.Add(item);
                    }
                    return;
                }
            }
            // Presses outside the list area, or with other buttons, clear any pending drag.
            dragRect = Rectangle.Empty;
        }

        private void OnButtonRefreshClick(object sender, EventArgs e)
        {
            ListRefresh(true);
        }

        private void OnButtonRefreshEnabledChanged(object sender, EventArgs e)
        {
            // The second-layer tooltip is active only while buttonRefresh is disabled, that is
            // while a refresh is running.
            toolTipRefreshDisabled.Enabled = (buttonRefresh.Enabled ? DefaultableBoolean.False : DefaultableBoolean.True);
        }

        #endregion

        #region List Manipulation Methods

        public void ListRefresh()
        {
            ListRefresh(false);
        }

        /// <summary>
        /// With the unfiltered list shown it starts the refresh worker; with the filtered list
        /// shown it reruns the filter instead. A request made while the refresh worker is busy is
        /// dropped, not queued.
        /// </summary>
        public void ListRefresh(bool fullUpdate)
        {
            if (!listSystemsToConvertFiltered.Visible)
            {
                if (!RefreshBW.IsBusy)
                {
                    // Disabled until UpdateSystemToConvertList runs; this also switches on the
                    // "refresh disabled" tooltip.
                    buttonRefresh.Enabled = false;
                    RefreshBW.RunWorkerAsync(fullUpdate);
                }

                // This uses the item count from before the worker finishes;
                // UpdateSystemToConvertList checks again afterwards.
                UpdateButtonExport();
            }
            else
            {
                RunFilter();
            }
        }

        /// <summary>
        /// Merges the computers stored in user settings into computerList, skipping ones it already
        /// contains (by Equals), writes back the merged snapshot, and rebuilds every item.
        /// </summary>
        public void ListUpdate()
        {
            lock (synchronizeComputerList)
            {
                foreach (InvComputer invComputer in UserSettings.Current.SystemsToConvert)
                {
                    if (!computerList.Contains(invComputer))
                    {
                        computerList.Add(invComputer);
                    }
                }
                UserSettings.Current.SystemsToConvert = computerList.GetRange(0, computerList.Count);
            }
            UserSettings.Current.Save();

            ListRefresh(true);
        }

        #endregion

        #region Import/Export Buttons

        private void OnClickButtonImport(object sender, EventArgs e)
        {
            try
            {
                List<InvComputer> invComputers;
                int successfulCount = 0;
                // Import returns null when the file dialog is cancelled; an empty builder means
                // the load had no failures.
                StringBuilder fileImportFailedMessage = Import(new InvComputerCSVImportExport(), out invComputers);
                if (fileImportFailedMessage != null)
                {
                    lock (synchronizeComputerList)
                    {
                        foreach (InvComputer comp in invComputers)
                        {
                            // Computers already in the list are skipped and not counted as
                            // successful.
                            if (!computerList.Contains(comp))
                            {
                                computerList.Add(comp);
                                successfulCount++;
                            }
                        }
                        UserSettings.Current.SystemsToConvert = computerList.GetRange(0, computerList.Count);
                    }
                    UserSettings.Current.Save();
                    ListRefresh(true);

                    string message;
                    if (fileImportFailedMessage.Length > 0)
                    {
                        string successfulCountStr = successfulCount.ToString();
                        // Counts the newline characters in the failure text; for example "a\nb\n"
                        // splits into 3 parts, giving 2 failures.
                        string failedCountStr = (fileImportFailedMessage.ToString().Split('\n').Length - 1).ToString();
                        message = Translator.GetString(GetType(), "importFinishedFaild").Replace("{successfulcount}", successfulCountStr).Replace("{faildcount}", failedCountStr) + "\n" + fileImportFailedMessage;
                    }
                    else
                    {
                        message = Translator.GetString(GetType(), "importFinishedSuccessful").Replace("{count}", successfulCount.ToString());
                    }
                    InvMessageBox.ShowInfo(this, message);
                }
            }
            catch (Exception ex)
            {
                InvMessageBox.ShowWarning(this, ex.Message);
                Log.Error(ex);
            }
        }

        private void OnClickButtonExport(object sender, EventArgs e)
        {
            var computers = new List<InvComputer>();
            // Exports the items of the visible list, so with the filter on only the matching
            // computers are written.
            foreach (UltraListViewItem item in CurrentListSystemsToConvert.Items)
            {
                computers.Add((InvComputer)item.Tag);
            }
            try
            {
                // Export returns false when the save dialog is cancelled; then no message is
                // shown.
                if (Export(new InvComputerCSVImportExport(), computers))
                {
                    InvMessageBox.ShowInfo(this, Translator.GetString(GetType(), "exportFinished").Replace("{count}", computers.Count.ToString()));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                InvMessageBox.ShowWarning(this, ex.Message);
            }
        }

        #endregion

        private void OnTextBoxFilterKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter in the filter box acts like the Apply button.
                OnButtonFilterApplyClick(sender, null);
            }
        }

        private void OnButtonFilterApplyClick(object sender, EventArgs e)
        {
            RunFilter();
            UpdateButtonExport();
        }

        private void OnButtonFilterActivationClick(object sender, EventArgs e)
        {
            // Switching the filter swaps the visible list and then refreshes whichever list is now
            // shown.
            FilterStatusChanged(!isFilterOn);
            ListRefresh();
        }

        #region Private Methods

        /// <summary>
        /// Removes the item from the view and its computer from computerList; saving the settings
        /// is left to the caller.
        /// </summary>
        private void Remove(UltraListViewItem item)
        {
            listSystemsToConvert.Items.Remove(item);
            lock (synchronizeComputerList)
            {
                computerList.Remove(item.Tag as InvComputer);
            }
        }

        /// <summary>
        /// Sort comparison used by DoListRefresh; it orders by Name using string.CompareTo, which
        /// depends on the current culture.
        /// </summary>
        private static int CompareComputersByName(InvComputer computer1, InvComputer computer2)
        {
            return computer1.Name.CompareTo(computer2.Name);
        }

        /// <summary>
        /// Adds computer to the list of systems to convert unless it is already there.
        /// </summary>
        public void AddSourceServerToList(InvComputer computerToAdd)
        {
            // Duplicate check and insertion happen under one lock so that a worker can't see the
            // list half-updated; Save runs after the lock is released.
            lock (synchronizeComputerList)
            {
                foreach (InvComputer invComputer in computerList)
                {
                    if (invComputer.Equals(computerToAdd))
                    {
                        return;
                    }
                }
                computerList.Add(computerToAdd);
                UserSettings.Current.SystemsToConvert = computerList.GetRange(0, computerList.Count);
            }
            UserSettings.Current.Save();
        }

        /// <summary>
        /// Fills the computer and the task with details read from the remote system. Returns false
        /// if the user cancels the login prompt, the login check throws, or no info text comes
        /// back.
        /// </summary>
        private bool GetComputerInfo(MigrationTask task, InvComputer computer)
        {
            // The login prompt appears only for remote computers that have no cached login; local
            // ones and already-logged-in ones skip it.
            bool mustAskLogin = !computer.Local && computer.CachedLogin == null;
            if (mustAskLogin)
            {
                if (LoginHelper.AskLogin(computer) != DialogResult.OK)
                {
                    return false;
                }
            }
            try
            {
                // Any exception from the login check counts as failure; the caller decides whether
                // to tell the user.
                RemoteConnection.CheckLogin(computer, computer.CachedLogin);
            }
            catch
            {
                return false;
            }
            var arcInfoControl = new ArcinfoBackgroundTask(null);
            string arcInfo = arcInfoControl.GetArcInfo(computer);
            if (arcInfo == null)
            {
                return false;
            }
            // The one info text feeds several parsers: computer layout, then the task's IP, RAM
            // and CPU settings, followed by an OS version lookup.
            ArcInfoParser.ParseArcInfo(computer, arcInfo);
            ArcInfoParser.ParseIpInfo(task, arcInfo);
            ArcInfoParser.ParseRamInfo(task, computer, arcInfo);
            ArcInfoParser.ParseCpuInfo(task, computer, arcInfo);
            ComputerResourcesTaker.GetOsVersions(computer);
            return true;
        }

        /// <summary>
        /// Returns null unless exactly one item is selected in the visible list.
        /// </summary>
        public InvComputer GetSelectedComputer()
        {
            InvComputer invComputer = null;
            if (CurrentListSystemsToConvert.SelectedItems.Count == 1)
            {
                invComputer = CurrentListSystemsToConvert.SelectedItems[0].Tag as InvComputer;
            }
            return invComputer;
        }

        /// <summary>
        /// Only tasks that have not started count as duplicates; a computer whose earlier task has
        /// run can be queued again without a question.
        /// </summary>
        private bool IsNotStartedBatchTaskExists(InvComputer computer)
        {
            foreach (MigrationTaskManager item in MigrationManager.Current.BatchTaskManagers)
            {
                if (item.Task.SourceServer != null && item.Task.SourceServer.Equals(computer) && item.Task.Status == MigrationTaskStatus.NotStarted)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Builds list view items for all computers in the list
        /// </summary>
        private void DoListRefresh(object sender, DoWorkEventArgs e)
        {
            var fullUpdate = (bool)e.Argument;

            lock (synchronizeComputerList)
            {
                // Sorting the master list in place makes the stored order, and so later snapshots,
                // name-ordered too.
                computerList.Sort(CompareComputersByName);

                var list = new UltraListViewItem[computerList.Count];
                for (int i = 0; i < computerList.Count; i++)
                {
                    bool alreadyInList = false;
                    // On a partial update an existing item whose Tag equals the computer is
                    // reused; only new computers get new items. A full update rebuilds every item,
                    // for example to show a changed IP.
                    if (!fullUpdate)
                    {
                        foreach (UltraListViewItem item in listSystemsToConvert.Items)
                        {
                            if (item.Tag.Equals(computerList[i]))
                            {
                                list[i] = item;
                                alreadyInList = true;
                                break;
                            }
                        }
                    }
                    if (fullUpdate || !alreadyInList)
                    {
                        list[i] = new UltraListViewItem(string.Format("{0} ({1})", computerList[i].Name, computerList[i].IpAddress), null) { Tag = computerList[i] };
                    }
                }

                e.Result = list;
            }
        }

        /// <summary>
        /// Update Computer list view with the built items
        /// </summary>
        private void UpdateSystemToConvertList(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
            {
                var list = e.Result as UltraListViewItem[];
                if (list != null)
                {
                    listSystemsToConvert.Items.Clear();
                    listSystemsToConvert.SelectedItems.Clear();
                    listSystemsToConvert.Items.AddRange(list);
                }
            }

            buttonRefresh.Enabled = true;
            UpdateButtonExport();
        }

        /// <summary>
        /// Selects computers whose name or IP address matches the filter
        /// </summary>
        private void DoComputerFiltering(object sender, DoWorkEventArgs args)
        {
            var matchingComputers = new List<InvComputer>();
            var filterTemplate = (Regex)args.Argument;
            lock (synchronizeComputerList)
            {
                foreach (InvComputer invComputer in computerList)
                {
                    string ipAddress = invComputer.IpAddress.ToString();
                    if (filterTemplate.Match(invComputer.Name).Success || filterTemplate.Match(ipAddress).Success)
                    {
                        matchingComputers.Add(invComputer);
                    }
                }
            }
            args.Result = matchingComputers;
        }

        /// <summary>
        /// Replaces the filtered list with items for the matches, labelled like the main list, and
        /// releases the input block and wait cursor.
        /// </summary>
        private void AddFilteredComputerToBrowse(object sender, RunWorkerCompletedEventArgs args)
        {
            if (!args.Cancelled && args.Error == null)
            {
                var list = args.Result as List<InvComputer>;
                if (list != null)
                {
                    listSystemsToConvertFiltered.Items.Clear();
                    listSystemsToConvertFiltered.SelectedItems.Clear();
                    foreach (InvComputer invComputer in list)
                    {
                        var item = new UltraListViewItem(string.Format("{0} ({1})", invComputer.Name, invComputer.IpAddress), null) { Tag = invComputer };
                        listSystemsToConvertFiltered.Items.Add(item);
                    }
                }
            }
            UpdateButtonExport();
            BlockInput = false;
            WaitCursor = false;
        }

        /// <summary>
        /// The input block and wait cursor are switched on only when the worker is first created
        /// here; AddFilteredComputerToBrowse switches them off after each run.
        /// </summary>
        private BackgroundWorker FilterAllBW
        {
            get
            {
                if (filterAllBW == null)
                {
                    BlockInput = true;
                    WaitCursor = true;

                    filterAllBW = new BackgroundWorker();
                    filterAllBW.DoWork += DoComputerFiltering;
                    filterAllBW.RunWorkerCompleted += AddFilteredComputerToBrowse;
                }
                return filterAllBW;
            }
        }

        private BackgroundWorker RefreshBW
        {
            get
            {
                if (refreshBW == null)
                {
                    refreshBW = new BackgroundWorker();
                    refreshBW.DoWork += DoListRefresh;
                    refreshBW.RunWorkerCompleted += UpdateSystemToConvertList;
                }
                return refreshBW;
            }
        }

        /// <summary>
        /// Whichever list is visible; every selection-based action and the export go through this.
        /// </summary>
        private InvListView CurrentListSystemsToConvert
        {
            get
            {
                if (listSystemsToConvert.Visible)
                {
                    return listSystemsToConvert;
                }
                else
                {
                    return listSystemsToConvertFiltered;
                }
            }
        }

        /// <summary>
        /// Shows the filtered list when filterStatus is true and the full list otherwise, updates
        /// the toggle's image and tooltip, and enables the filter text and Apply button only while
        /// filtering.
        /// </summary>
        private void FilterStatusChanged(bool filterStatus)
        {
            isFilterOn = filterStatus;
            listSystemsToConvert.Visible = !isFilterOn;
            listSystemsToConvertFiltered.Visible = isFilterOn;
            if (isFilterOn)
            {
                ToolTipManager.SetToolTip(buttonFilterActivation, new InvToolTipInfo(Translator.GetString(typeof(NetworkTreeControl), "buttonFilterOff")));
                buttonFilterActivation.Appearance.Image = GuiResources.HmbImage.Image("filter_on");
            }
            else
            {
                ToolTipManager.SetToolTip(buttonFilterActivation, new InvToolTipInfo(Translator.GetString(typeof(NetworkTreeControl), "buttonFilterOn")));
                buttonFilterActivation.Appearance.Image = GuiResources.HmbImage.Image("filter_off");
            }
            textBoxFilter.Enabled = isFilterOn;
            buttonFilterApply.Enabled = isFilterOn;
        }

        /// <summary>
        /// Turns the filter text into an anchored, case-insensitive regex where ';' separates
        /// alternatives and '*' matches any run of characters. With empty text nothing runs and the
        /// filtered list keeps its previous contents.
        /// </summary>
        private void RunFilter()
        {
            if (!String.IsNullOrEmpty(textBoxFilter.Text))
            {
                var pattern = Regex.Escape(textBoxFilter.Text);
                // Example: "web*;10.0.*" is escaped to "web\*;10\.0\.\*" and becomes
                // "(^web.*$)|(^10\.0\..*$)", which matches names starting with "web" and addresses
                // starting with "10.0.".
                var regexPattern = "(^" + pattern.Replace(";", "$)|(^").Replace("\\*", ".*") + "$)";

                Regex regEx = new Regex(regexPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                // A filter request made while the previous one is still running is dropped.
                if (!FilterAllBW.IsBusy)
                {
                    FilterAllBW.RunWorkerAsync(regEx);
                }
            }

            UpdateButtonExport();
        }

        /// <summary>
        /// Shows a save dialog using the exporter's file filter and writes the computers only if
        /// the user confirms.
        /// </summary>
        public static bool Export(ExportInvComputer exportInvComputer, List<InvComputer> invComputers)
        {
            bool success = false;
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = exportInvComputer.Filter;
            saveFileDialog.AddExtension = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                exportInvComputer.Save(saveFileDialog.FileName, invComputers);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Shows a single-file open dialog. It returns the loader's failure text on success, or
        /// null with an empty list when cancelled.
        /// </summary>
        public static StringBuilder Import(ImportInvComputer importInvComputer, out List<InvComputer> invComputers)
        {
            var openFileDialog = new OpenFileDialog();

            StringBuilder fileImportFailedMessage = null;
            openFileDialog.Filter = importInvComputer.Filter;
            openFileDialog.Multiselect = false;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                fileImportFailedMessage = importInvComputer.Load(openFileDialog.FileName, out invComputers);
            }
            else
            {
                invComputers = new List<InvComputer>();
            }
            return fileImportFailedMessage;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a 27-pixel button strip docked at the top and two list views that
        /// both fill the rest, with the filtered one hidden at first. The panel is added to
        /// Controls last, so WinForms docks it first and the lists fill the space below it.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            listSystemsToConvert = new InvListView();
            panelSettings = new InvPanel();
            buttonRefresh = new InvButton();
            textBoxFilter = new InvTextBox();
            buttonFilterApply = new InvButton();
            buttonFilterActivation = new InvButton();
            buttonImport = new InvButton();
            buttonExport = new InvButton();
            listSystemsToConvertFiltered = new InvListView();
            buttonRefreshSecondLayer = new InvButton();
            ((ISupportInitialize)listSystemsToConvert).BeginInit();
            panelSettings.SuspendLayout();
            ((ISupportInitialize)textBoxFilter).BeginInit();
            ((ISupportInitialize)listSystemsToConvertFiltered).BeginInit();
            SuspendLayout();
            //
            // listSystemsToConvert
            //
            listSystemsToConvert.AllowDrop = true;
            listSystemsToConvert.Dock = DockStyle.Fill;
            listSystemsToConvert.ItemSettings.AllowEdit = DefaultableBoolean.False;
            listSystemsToConvert.ItemSettings.DefaultImage = Resources.tree_workstation_n;
            listSystemsToConvert.ItemSettings.HideSelection = false;
            listSystemsToConvert.ItemSettings.HotTracking = true;
            listSystemsToConvert.Location = new Point(0, 27);
            listSystemsToConvert.MainColumn.Width = 300;
            listSystemsToConvert.Name = "listSystemsToConvert";
            listSystemsToConvert.Size = new Size(300, 273);
            listSystemsToConvert.TabIndex = 7;
            listSystemsToConvert.View = UltraListViewStyle.List;
            listSystemsToConvert.ViewSettingsList.ImageSize = new Size(16, 16);
            listSystemsToConvert.ViewSettingsList.MultiColumn = false;
            //
            // panelSettings
            //
            panelSettings.Controls.Add(buttonRefresh);
            panelSettings.Controls.Add(textBoxFilter);
            panelSettings.Controls.Add(buttonFilterApply);
            panelSettings.Controls.Add(buttonFilterActivation);
            panelSettings.Controls.Add(buttonImport);
            panelSettings.Controls.Add(buttonExport);
            panelSettings.Controls.Add(buttonRefreshSecondLayer);
            panelSettings.Dock = DockStyle.Top;
            panelSettings.Location = new Point(0, 0);
            panelSettings.Name = "panelSettings";
            panelSettings.Size = new Size(300, 27);
            panelSettings.TabIndex = 0;
            //
            // buttonRefresh
            //
            appearance1.ImageHAlign = HAlign.Center;
            appearance1.ImageVAlign = VAlign.Middle;
            buttonRefresh.Appearance = appearance1;
            buttonRefresh.Location = new Point(3, 3);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(23, 23);
            buttonRefresh.TabIndex = 6;
            //
            // textBoxFilter
            //
            textBoxFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxFilter.Location = new Point(119, 5);
            textBoxFilter.Name = "textBoxFilter";
            textBoxFilter.Size = new Size(97, 21);
            textBoxFilter.TabIndex = 4;
            //
            // buttonFilterApply
            //
            buttonFilterApply.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonFilterApply.Location = new Point(222, 3);
            buttonFilterApply.Name = "buttonFilterApply";
            buttonFilterApply.Size = new Size(75, 23);
            buttonFilterApply.TabIndex = 5;
            buttonFilterApply.Text = "buttonFilterApply";
            //
            // buttonFilterActivation
            //
            appearance2.ImageHAlign = HAlign.Center;
            appearance2.ImageVAlign = VAlign.Middle;
            buttonFilterActivation.Appearance = appearance2;
            buttonFilterActivation.ImageSize = new Size(20, 20);
            buttonFilterActivation.Location = new Point(90, 3);
            buttonFilterActivation.Name = "buttonFilterActivation";
            buttonFilterActivation.Size = new Size(23, 23);
            buttonFilterActivation.TabIndex = 3;
            //
            // buttonImport
            //
            appearance3.ImageHAlign = HAlign.Center;
            appearance3.ImageVAlign = VAlign.Middle;
            buttonImport.Appearance = appearance3;
            buttonImport.Location = new Point(61, 3);
            buttonImport.Name = "buttonImport";
            buttonImport.Size = new Size(23, 23);
            buttonImport.TabIndex = 2;
            //
            // buttonExport
            //
            appearance4.ImageHAlign = HAlign.Center;
            appearance4.ImageVAlign = VAlign.Middle;
            buttonExport.Appearance = appearance4;
            buttonExport.Location = new Point(32, 3);
            buttonExport.Name = "buttonExport";
            buttonExport.Size = new Size(23, 23);
            buttonExport.TabIndex = 1;
            //
            // listSystemsToConvertFiltered
            //
            listSystemsToConvertFiltered.AllowDrop = true;
            listSystemsToConvertFiltered.Dock = DockStyle.Fill;
            listSystemsToConvertFiltered.ItemSettings.AllowEdit = DefaultableBoolean.False;
            listSystemsToConvertFiltered.ItemSettings.DefaultImage = Resources.tree_workstation_n;
            listSystemsToConvertFiltered.ItemSettings.HideSelection = false;
            listSystemsToConvertFiltered.ItemSettings.HotTracking = true;
            listSystemsToConvertFiltered.Location = new Point(0, 27);
            listSystemsToConvertFiltered.MainColumn.Width = 300;
            listSystemsToConvertFiltered.Name = "listSystemsToConvertFiltered";
            listSystemsToConvertFiltered.Size = new Size(300, 273);
            listSystemsToConvertFiltered.TabIndex = 6;
            listSystemsToConvertFiltered.View = UltraListViewStyle.List;
            listSystemsToConvertFiltered.ViewSettingsList.ImageSize = new Size(16, 16);
            listSystemsToConvertFiltered.ViewSettingsList.MultiColumn = false;
            listSystemsToConvertFiltered.Visible = false;
            //
            // buttonRefreshSecondLayer
            //
            appearance5.ImageHAlign = HAlign.Center;
            appearance5.ImageVAlign = VAlign.Middle;
            buttonRefreshSecondLayer.Appearance = appearance5;
            buttonRefreshSecondLayer.Location = new Point(3, 3);
            buttonRefreshSecondLayer.Name = "buttonRefreshSecondLayer";
            buttonRefreshSecondLayer.Size = new Size(23, 23);
            buttonRefreshSecondLayer.TabIndex = 7;
            //
            // SystemsToConvertControl
            //
            AllowDrop = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(listSystemsToConvertFiltered);
            Controls.Add(listSystemsToConvert);
            Controls.Add(panelSettings);
            MinimumSize = new Size(220, 0);
            Name = "SystemsToConvertControl";
            Size = new Size(300, 300);
            ((ISupportInitialize)listSystemsToConvert).EndInit();
            panelSettings.ResumeLayout(false);
            panelSettings.PerformLayout();
            ((ISupportInitialize)textBoxFilter).EndInit();
            ((ISupportInitialize)listSystemsToConvertFiltered).EndInit();
            ResumeLayout(false);
        }
    }
}

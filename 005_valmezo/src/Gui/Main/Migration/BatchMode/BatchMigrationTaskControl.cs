/*
 * Shows one migration task as a row: a status icon, the source server with its disks, an arrow,
 * the target label, and Properties, Monitor and Start/Stop buttons. Assigning TaskManager
 * subscribes to the task's status, type and start-time events, then fills the labels. Those
 * handlers move to the UI thread before they refresh buttons, save the task and toggle the
 * next-run tooltip. Clicks on the row raise Clicked, and a double-click opens the monitor or the
 * properties. The Mode setter, Save, UpdateContent and the resize handler read taskManager.Task
 * without a null check, so TaskManager has to be assigned first.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Gui.Main.License;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.SharedCore.Tools.InvToolContainers;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized.Tips;
using Dravelin.Valmezo.Client.Common.Objects.PE;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode
{
    internal partial class BatchMigrationTaskControl :
        InvUserControl
    {
        /// <summary>
        /// Read is the only mode outside editing; Add and Edit both make EditMode true, which
        /// disables all three task buttons.
        /// </summary>
        public enum TaskMode
        {
            Add,
            Edit,
            Read
        }

        #region Static fields

        /// <summary>
        /// Gap in pixels between the source label and the arrow; the target label sits five times
        /// this gap after the arrow.
        /// </summary>
        static readonly int LabelsIndent = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Lets the Selected setter skip repeated color changes, and lets OnClicked hold back
        /// Clicked when the row is already selected.
        /// </summary>
        bool selected;
        /// <summary>
        /// A single tooltip instance, attached to the whole control in TuneControl; its text comes
        /// from OnTaskStartDateTimeChanged and its Enabled flag from TaskStartTimeToolTipEnabled.
        /// </summary>
        readonly InvToolTipInfo taskNextStartTimeToolTip = new InvToolTipInfo("");

        TaskMode mode = TaskMode.Read;

        MigrationTaskManager taskManager;

        #endregion

        #region Constructors

        public BatchMigrationTaskControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The value must be non-null because its Task is read at once to hook the three task
        /// events; UpdateContent then sets the labels, the button states and the status icon.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public MigrationTaskManager TaskManager
        {
            get { return taskManager; }
            set
            {
                taskManager = value;

                taskManager.Task.StatusChanged += OnTaskStatusChanged;
                taskManager.Task.TaskTypeChanged += OnTaskTypeChanged;
                taskManager.Task.StartDateTimeChanged += OnTaskStartDateTimeChanged;

                UpdateContent();
            }
        }

        public bool Selected
        {
            get { return selected; }

            set
            {
                if (value == selected)
                    return;

                selected = value;
                // Selected rows use the migration-task highlight color; unselected rows go back to
                // the normal control background.
                BackColor = selected
                            ? GuiResources.HmbColor.MigrationTaskBackgroundSelected
                            : InvColor.ControlBackground;
            }
        }


        /// <summary>
        /// Re-evaluates the button rules from UpdateUI, without the icon or the Start/Stop glyph.
        /// Example: a running task, not stop-pending, in Read mode gets Start enabled (it acts as
        /// Stop), Properties disabled and Monitor enabled.
        /// </summary>
        public TaskMode Mode
        {
            get { return mode; }

            set
            {
                if (value == mode)
                    return;

                mode = value;

                taskButtonProperties.Enabled = !EditMode && !taskManager.Task.IsRunning &&
                                               (!taskManager.Task.RecurrentFinalStep || taskManager.Task.Status == MigrationTaskStatus.Succeeded);
                taskButtonMonitor.Enabled = !EditMode && !taskManager.Task.IsNotStarted;

                if (taskManager.Task.IsRunning)
                {
                    taskButtonStart.Enabled = !EditMode && !taskManager.Task.IsStopPending;
                }
                else
                {
                    taskButtonStart.Enabled = !EditMode && !taskManager.Task.IsStopPending && taskManager.CanStartTaskManual();
                }
            }
        }

        public bool EditMode {
            get
            {
                return !(mode == TaskMode.Read);
            }
        }

        #endregion

        #region Event handler methods

        /// <summary>
        /// Both labels are AutoSize, so any text change lands here. Each label is centered
        /// vertically, and the arrow and target label are chained to the source label's right edge.
        /// Example: source Right 166 puts the arrow at 168; arrow Right 182 puts the target at 192.
        /// </summary>
        private void OnLabelSizeChanged(object sender, EventArgs e)
        {
            SuspendLayout();

            labelSourceServer.Top = (Height - labelSourceServer.Height) / 2;

            pictureTo.Left = labelSourceServer.Right + LabelsIndent;
            pictureTo.Top = (Height - pictureTo.Height) / 2;

            labelTargetServer.Left = pictureTo.Right + LabelsIndent * 5;
            labelTargetServer.Top = (Height - labelTargetServer.Height) / 2;

            ResumeLayout(false);
        }

        private void OnClicked(object sender, EventArgs e)
        {
            // Fires only for an unselected row, so repeated clicks on the selected row raise
            // nothing.
            if (!Selected && Clicked != null)
                Clicked(this, EventArgs.Empty);
        }

        private void OnTaskDoubleClick(object sender, EventArgs e)
        {
            if (taskManager != null)
            {
                // A running task opens the monitor. Otherwise the properties path opens under the
                // same recurrent-final-step rule that enables the Properties button.
                if (taskManager.Task.IsRunning)
                    OnMonitorClicked(sender, e);
                else if (!taskManager.Task.RecurrentFinalStep || taskManager.Task.Status == MigrationTaskStatus.Succeeded)
                    OnPropertiesClicked(sender, e);
            }
        }

        void OnPropertiesClicked(object sender, EventArgs e)
        {
            if (EditClicked != null)
                EditClicked(this, EventArgs.Empty);
        }

        public void OnMonitorClicked(object sender, EventArgs e)
        {
            // Each call builds a new monitor form for the current task manager.
            var monitor = new MigrationMonitorForm(taskManager);
            monitor.Initialize();
            monitor.ShowMonitor();
        }

        private void DoStopTask(object sender, DoWorkEventArgs e)
        {
            // Runs on a BackgroundWorker thread, so Stop does not block the UI.
            taskManager.Stop();
        }

        /// <summary>
        /// Acts as a toggle. A stopped task is started manually, and a running one is stopped on a
        /// background worker.
        /// </summary>
        public void OnStartClicked(object sender, EventArgs e)
        {
            if (!taskManager.Task.IsRunning)
            {
                try
                {
                    // The extra hooks are added only when StartManual returns true.
                    if (taskManager.StartManual(this))
                    {
                        taskManager.CheckOperationStatusEvent +=
                                new BaseMigrationTaskManager.CheckOperationStatusDelegate(OnCheckOperation);

                        taskManager.SetOnlyOneEndMigrationEvent(MigrationManager.Current.OnEndMigration);
                        // BeginInvoke raises StartedManual asynchronously, so its subscribers do
                        // not run on the UI thread.
                        if (StartedManual != null)
                            StartedManual.BeginInvoke(this, EventArgs.Empty, null, null);
                        TipForm.ShowTip("BatchMigrationStartedUseMonitor");
                    }
                }
                catch (Dravelin.SharedCore.License.ProductActivationException ex)
                {
                    Log.Error(ex);
                    // An invalid-credential activation error opens the trial-expired dialog; any
                    // other error code shows the exception message as a warning.
                    if (ex.ErrorCode == SharedCore.License.Enums.LicenseServerResponseCode.InvalidCredential)
                    {
                        var trialForm = new TrialPeriodExpiredDialog();
                        trialForm.Initialize();

                        if (trialForm.ShowDialog() == DialogResult.Cancel)
                            return;
                    }
                    else
                        InvMessageBox.ShowWarning(this, ex.Message);
                }
            }
            else
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(DoStopTask);
                worker.RunWorkerAsync();
            }
        }

        private void OnTaskStatusChanged(object sender, EventArgs e)
        {
            // Task events can arrive from worker threads; Invoke re-runs this handler
            // synchronously on the UI thread before any control is touched.
            if (InvokeRequired)
            {
                Invoke(new EventHandler(OnTaskStatusChanged), sender, e);
                return;
            }


            TranslateButtonStart();

            UpdateUI();
            // Every status change writes the task through the migration manager.
            TryToSaveTask();
            TaskStartTimeToolTipEnabled(sender as MigrationTask);
        }

        private void OnTaskTypeChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(OnTaskTypeChanged), sender, e);
                return;
            }
            TaskStartTimeToolTipEnabled(sender as MigrationTask);
        }

        private void OnTaskStartDateTimeChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(OnTaskStartDateTimeChanged), sender, e);
                return;
            }
            MigrationTask task = sender as MigrationTask;
            if (task != null)
            {
                // Appends StartDateTime in its default string form to the translated "NextRun"
                // text.
                taskNextStartTimeToolTip.ToolTipText = Translator.GetString(GetType(), "NextRun") + task.StartDateTime;
            }
        }

        private void OnControlResize(object sender, EventArgs e)
        {
            // The disk list in the source label is trimmed to fit by position, so it is recomputed
            // on each resize.
            UpdateContent();
        }
        #endregion

        #region Methods

        protected override void InitEventHandlers()
        {
            labelSourceServer.SizeChanged += OnLabelSizeChanged;
            labelTargetServer.SizeChanged += OnLabelSizeChanged;

            // Only the children present at this point are hooked. Every child except the task
            // buttons forwards Click, so a click anywhere on the row outside the buttons counts as
            // a row click.
            foreach (Control control in Controls)
            {
                if (!(control is InvTaskButton))
                    control.Click += OnClicked;
            }

            Click += OnClicked;
            DoubleClick += OnTaskDoubleClick;

            taskButtonProperties.Click += OnPropertiesClicked;
            taskButtonMonitor.Click += OnMonitorClicked;
            taskButtonStart.Click += OnStartClicked;

            Resize += OnControlResize;
        }

        void ApplyLabelStyle(InvLabel label)
        {
            // Labels whose Name ends in "Server" get the bold font, which covers both designer
            // labels. AutoSize is what makes text changes resize them and trigger
            // OnLabelSizeChanged.
            label.Font = label.Name.EndsWith("Server") ? GuiResources.HmbFont.BoldBig : GuiResources.HmbFont.RegularBig;
            label.Appearance.ForeColor = GuiResources.HmbColor.MigrationTaskText;

            label.AutoSize = true;
        }

        public override void ApplyStyle() {
            BackColor = InvColor.ControlBackground;
            
            foreach (Control control in Controls)
            {
                var label = control as InvLabel;
                if (label != null)
                    ApplyLabelStyle(label);
            }
            
            pictureTo.Image = GuiResources.HmbImage.ArrowTo();
        }

        public override void Translate()
        {
            // Only the undefined placeholder is set here; when a server exists, UpdateContent
            // writes the label text.
            if (taskManager == null || taskManager.Task.SourceServer == null)
            {
                labelSourceServer.Text = (Translator.GetString(GetType(), "labelServer_Undefined"));
            }

            // The target label also falls back when the ESX server address is null, which means
            // Task.EsxServer must not be null.
            if (taskManager == null || taskManager.Task.TargetServer == null ||
                taskManager.Task.EsxServer.Address == null)
            {
                labelTargetServer.Text = Translator.GetString(GetType(), "labelServer_Undefined");
            }


            ToolTipManager.SetToolTip(taskButtonProperties,
                                      new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(),"Properties")));
            ToolTipManager.SetToolTip(taskButtonMonitor,
                                      new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(),"Monitor")));
            TranslateButtonStart();
        }

        void TranslateButtonStart()
        {
            string buttonName = taskManager !=null && taskManager.Task.IsRunning ? "Stop" : "Start";

            // The Start and Stop tooltip texts are looked up under MigrationToolControl's type,
            // not this control's.
            ToolTipManager.SetToolTip(taskButtonStart,
                                      new InvToolTipInfo(GuiCommonStrings.GetTooltipString(typeof(MigrationToolControl),buttonName)));
        }

        protected override void TuneControl()
        {
            base.TuneControl();

            ToolTipManager.SetToolTip(this,taskNextStartTimeToolTip);
            // The next-run tooltip starts disabled until a status or type change enables it for a
            // recurrent task.
            taskNextStartTimeToolTip.Enabled = Infragistics.Win.DefaultableBoolean.False;
        }

        private void TryToSaveTask()
        {
            try
            {
                MigrationManager.Current.SaveTask(taskManager);
            }
            catch (HmbException he)
            {
                InvMessageBox.ShowError(this, he.Message);
            }
        }

        public void Save()
        {
            // Labels are refreshed first, then setting Read re-enables the buttons, and only then
            // is the task saved.
            UpdateContent();
            Mode = TaskMode.Read;

            TryToSaveTask();
        }

        public void Cancel()
        {
            // Only leaves edit mode and re-evaluates the buttons; no content is reverted.
            Mode = TaskMode.Read;
        }

        /// <summary>
        /// Sets the target label to TargetLabel. The source label lists the disks and drops them
        /// one by one until the target label's right edge plus the gap is left of the Properties
        /// button. The target label moves whenever the source label resizes, through
        /// OnLabelSizeChanged.
        /// </summary>
        private void UpdateContent()
        {
            String serverName = taskManager.Task.SourceServer != null ? taskManager.Task.SourceServer.Name : Translator.GetString(GetType(), "labelServer_Undefined");

            if (!labelTargetServer.Text.Equals(taskManager.Task.TargetLabel))
                labelTargetServer.Text = taskManager.Task.TargetLabel;

            // Without a source server or disk list, the label shows just the name or the
            // placeholder. The Contains check avoids rewriting the same text.
            if (taskManager.Task.SourceServer == null || taskManager.Task.DisksForMigration == null)
            {
                if (!labelSourceServer.Text.Contains(serverName))
                    labelSourceServer.Text = (serverName);
            }
            else
            {
                // A PE source in the recurrent final step keeps whatever text the label already
                // has.
                if (!(taskManager.Task.SourceServer is InvComputerPE) || !taskManager.Task.RecurrentFinalStep)
                {
                    LogicalDisksList diskList = taskManager.Task.DisksForMigration;
                    int diskToShow = diskList.Count;
                    // Example with disks C, D and E: "srv (C, D, E)", then "srv (C .. E)", then
                    // "srv (..)", then just "srv", where the loop breaks. A single disk shows "srv
                    // (C)" and then "srv"; an empty list shows "srv" at once.
                    do
                    {
                        String stringForShow = serverName + " (";
                        for (int i = 0; i < diskToShow - 1; i++)
                        {
                            if (i == diskToShow - 2 && diskToShow < diskList.Count)
                                stringForShow += string.Format("{0} .. ", diskList[i].Name);
                            else
                                stringForShow += string.Format("{0}, ", diskList[i].Name);

                        }
                        if (diskToShow > 1 || (diskList.Count == 1 && diskToShow == 1))
                            labelSourceServer.Text = stringForShow + diskList[diskList.Count - 1].Name + ")";
                        else if (diskToShow == 1)
                            labelSourceServer.Text = stringForShow + "..)";
                        else if (diskToShow < 1)
                        {
                            labelSourceServer.Text = serverName;
                            break;
                        }
                        diskToShow--;

                        // every loop ends smaller
                    } while (labelTargetServer.Left + labelTargetServer.Width + LabelsIndent >
                        taskButtonProperties.Left);
                }
            }


            UpdateUI();
        }

        private void UpdateUI()
        {
            // The same button rules as the Mode setter. In addition, Start also needs
            // CanStartTaskManual when the task is idle.
            taskButtonProperties.Enabled = !EditMode && !taskManager.Task.IsRunning &&
                                           (!taskManager.Task.RecurrentFinalStep || taskManager.Task.Status == MigrationTaskStatus.Succeeded);
            taskButtonMonitor.Enabled = !EditMode && !taskManager.Task.IsNotStarted;

            if (taskManager.Task.IsRunning)
            {
                taskButtonStart.Enabled = !EditMode && !taskManager.Task.IsStopPending;
            }
            else
            {
                taskButtonStart.Enabled = !EditMode && !taskManager.Task.IsStopPending &&
                                          taskManager.CanStartTaskManual();
            }

            var image = GuiResources.HmbImage.Migration(taskManager.Task.Status);
            // A null image for a status keeps the previous icon.
            if (image != null)
            {
                pictureMigrationStatus.Image = image;
            }

            taskButtonStart.ButtonType = !taskManager.Task.IsRunning ? InvTaskButtonType.Start : InvTaskButtonType.Stop;
        }

        /// <summary>
        /// Callback for bad sectors during conversion: Yes returns true, which asks to skip them;
        /// any other answer returns false. The message box is shown over the main form.
        /// </summary>
        private bool OnCheckOperation(ResponseToolStatus status)
        {
            return InvMessageBox.ShowQuestion(Program.mainForm, "There are bad sectors starting from offset " + status.CurrentOperationString + ". Do you want to skip all bad sectors ? (If you press cancel, convertion will be terminated). ",
                "Warning ! Bad sectors.") == DialogResult.Yes;
        }

        void TaskStartTimeToolTipEnabled(MigrationTask task)
        {
            if (task != null)
            {
                // The next-run tooltip is shown only for recurrent tasks that are not Running. A
                // null sender leaves it unchanged.
                if (task.Status != MigrationTaskStatus.Running && task.RecurrentTask)
                    taskNextStartTimeToolTip.Enabled = Infragistics.Win.DefaultableBoolean.True;
                else
                    taskNextStartTimeToolTip.Enabled = Infragistics.Win.DefaultableBoolean.False;

            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Clicked is raised for clicks on an unselected row, EditClicked comes from Properties or
        /// a double-click, and StartedManual follows a successful manual start.
        /// </summary>
        public event EventHandler Clicked;
        public event EventHandler EditClicked;
        public event EventHandler StartedManual;


        #endregion
    }
}

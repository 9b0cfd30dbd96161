/*
 * Shows every scheduled batch migration task as an appointment in a month view and a day view that
 * share one calendar info. OnShown builds the appointments, tags each with its task manager,
 * records the task-to-appointment pairs in a hashtable and subscribes to each task's status
 * changes. The status handler repaints the matching appointment, and OnClosing unsubscribes the
 * same tasks. Edits in the day view flow back to the tasks: moving sets a new start, deleting
 * clears the schedule and double-clicking opens AppointmentForm. Each change is saved through the
 * current migration manager, and resizing is refused.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;

using Dravelin.SharedCore.Computer;    
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Common;

using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Common.Exceptions;

using Infragistics.Win;
using Infragistics.Shared;
using Infragistics.Win.UltraWinSchedule;

using Dravelin.Valmezo.Client.Tools.MigrationProcess;

namespace Dravelin.Valmezo.Client.Gui.Main.Scheduler {
    internal class SchedulerForm : InvForm {
        /// <summary>
        /// Keyed by MigrationTask with the Appointment as value. It is filled in OnShown and read
        /// by the status handler and OnClosing, so it stays null until the form has been shown.
        /// </summary>
        private Hashtable taskAppointmentMapping;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private InvSplitContainer splitContainer;
        private InvMonthViewMulti monthView;
        private InvDayView dayView;
        private UltraCalendarInfo calendarInfo;
        private InvTitle titleMonthView;
        private InvTitle titleDayView;
        private InvCalendarLook calendarLook;
        private InvButton buttonClose;

        public SchedulerForm() {
            InitializeComponent();
        }

        protected override void InitChildControls() {
            try {
                // Panel1 is the fixed panel, so a minimum equal to the 160-pixel designer splitter
                // distance keeps the month column from shrinking. A value the setter rejects is
                // only logged.
                splitContainer.Panel1MinSize = splitContainer.SplitterDistance;
            } catch (Exception e) {
                Log.Error(string.Format("Incorrect value: {0}. Current value: {1}",
                    splitContainer.SplitterDistance, splitContainer.Panel1MinSize), e);
            }

            try {
                // Panel2 gets the same minimum in its own try block, so a failure here does not
                // undo the Panel1 setting.
                splitContainer.Panel2MinSize = splitContainer.SplitterDistance;
            } catch (Exception e) {
                Log.Error(string.Format("Incorrect value: {0}. Current value: {1}",
                    splitContainer.SplitterDistance, splitContainer.Panel2MinSize), e);
            }

            calendarInfo.AllowAllDayEvents = false;
            monthView.BorderStyle = UIElementBorderStyle.None;

            // With the built-in dialog off, double-clicking reaches OnDayViewDoubleClicked, which
            // opens AppointmentForm instead.
            dayView.AutoAppointmentDialog = false;
            dayView.MaximumVisibleDays = 7;
            dayView.TimeSlotInterval = TimeSlotInterval.ThirtyMinutes;
        }

        protected override void InitEventHandlers() {
            dayView.MouseDoubleClick += OnDayViewDoubleClicked;
            dayView.KeyDown += OnDayViewKeyDown;
            dayView.BeforeAppointmentResized += OnAppointmentResizing;
            dayView.BeforeAppointmentsDeleted += OnAppointmentsDeleting;
            dayView.AfterAppointmentsMoved += OnAppointmentsMoved;

            buttonClose.Click += OnButtonCloseClick;
            monthView.KeyDown += OnMonthViewKeyDown;
        }

        public override void Translate() {
            Text = Translator.GetString(GetType(), "Title");

            titleMonthView.Text = Translator.GetString(GetType(), "titleMonthView");
            titleDayView.Text = Translator.GetString(GetType(), "titleDayView");
        }

        private void TryToSaveTask(MigrationTaskManager taskManager) {
            try {
                MigrationManager.Current.SaveTask(taskManager);
            } catch (HmbException e) {
                InvMessageBox.ShowError(this, e.Message);
            }
        }

        protected override void OnShown(EventArgs e) {
            // Selects the range from now to two days on in the shared calendar info.
            calendarInfo.SelectedDateRanges.Add(DateTime.Now, DateTime.Now.AddDays(2));

            taskAppointmentMapping = new Hashtable();

            // Only tasks with Schedule set get an appointment, and each one starts and ends at the
            // task's start time.
            foreach (MigrationTaskManager taskManager in MigrationManager.Current.BatchTaskManagers) {
                if (taskManager.Task.Schedule) {
                    Appointment appointment =
                        new Appointment(taskManager.Task.StartDateTime, taskManager.Task.StartDateTime);

                    // The Tag carries the task manager that every handler here and AppointmentForm
                    // cast back from.
                    appointment.Tag = taskManager;
                    UpdateAppointment(appointment);

                    calendarInfo.Appointments.Add(appointment);

                    taskAppointmentMapping[taskManager.Task] = appointment;
                    // Only tasks added to the map are subscribed, which matches the loop over the
                    // map's keys in OnClosing.
                    taskManager.Task.StatusChanged += OnTaskStatusChanged;
                }
            }

            dayView.Focus();
        }

        protected void OnDayViewDoubleClicked(object sender, MouseEventArgs e) {
            Appointment appointment = dayView.GetAppointmentFromPoint(e.Location);

            if (appointment != null) {
                AppointmentForm form = new AppointmentForm(appointment);
                form.Initialize();
                form.ShowDialog();
            }
        }

        private void OnDayViewKeyDown(object sender, KeyEventArgs e) {
            // Any key pressed with Ctrl is marked handled, so the day view acts on no Ctrl
            // shortcuts.
            if (e.Control) {
                e.Handled = true;
            }
        }

        private void OnAppointmentResizing(object sender, BeforeAppointmentResizedEventArgs e) {
            // Resizing is always cancelled because appointments only mark a start time.
            e.Cancel = true;
          
        }

        private void OnAppointmentsDeleting(object sender, BeforeAppointmentsDeletedEventArgs e) {
            // On Yes, each deleted appointment's task has its schedule reset and is saved, and the
            // control's own prompt is turned off. Any other answer cancels the whole deletion.
            if (InvMessageBox.ShowQuestion(this, Translator.GetString("MQ_DeleteAppointments")) == DialogResult.Yes) {
                foreach (Appointment appointment in e.Appointments) {
                    MigrationTaskManager taskManager = (MigrationTaskManager)appointment.Tag;
                    taskManager.Task.ResetSchedule();
                    TryToSaveTask(taskManager);
                }

                e.DisplayPromptMsg = false;
            } else {
                e.Cancel = true;
            }
        }

        private void OnAppointmentsMoved(object sender, AfterAppointmentsMovedEventArgs e) {
            foreach (Appointment appointment in e.Appointments) {
                MigrationTaskManager taskManager = (MigrationTaskManager)appointment.Tag;
                // Only the new start is copied back to the task before it is saved.
                taskManager.Task.StartDateTime = appointment.StartDateTime;
                TryToSaveTask(taskManager);
            }
        }

        private void OnTaskStatusChanged(object sender, EventArgs e) {
            // Status changes may be raised off the UI thread. Invoke runs this method again on the
            // UI thread before the appointment is touched.
            if (InvokeRequired) {
                Invoke(new EventHandler(OnTaskStatusChanged), new object[] { sender, e });
            } else {
                // The sender is the MigrationTask that OnShown used as the key.
                UpdateAppointment((Appointment)taskAppointmentMapping[sender]);
            }
        }

        protected override void OnClosing(CancelEventArgs e) {
            foreach (MigrationTask task in taskAppointmentMapping.Keys) {
                task.StatusChanged -= OnTaskStatusChanged;
            }
        }

        private void OnButtonCloseClick(object sender, EventArgs e) {
            Close();
        }

        private void OnMonthViewKeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                Close();
            }
        }

        private void UpdateAppointment(Appointment appointment) {
            MigrationTask task = ((MigrationTaskManager)appointment.Tag).Task;

            List<string> disks = new List<string>();

            foreach (LogicalDisk disk in task.DisksForMigration) {
                disks.Add(disk.Name);
            }

            // For example, a source server SRV with disks C: and D: gives "SRV (C:, D:)".
            string source = string.Format("{0} ({1})", task.SourceServer.Name, string.Join(", ", disks.ToArray()));

            // The translated template's {source}, {target} and {status} placeholders are replaced
            // with the source text, the task's target label and the translated status.
            appointment.Subject = Translator.GetString(GetType(), "TaskSubject")
                .Replace("{source}", (source))
                .Replace("{target}", task.TargetLabel)
                .Replace("{status}", Translator.GetString(task.Status));

             appointment.BarColor = GuiResources.HmbColor.AppointmentColor(task.Status);

            // The body background repeats the status bar color, and the font color also comes from
            // the status, so a status change repaints the whole appointment.
            appointment.Appearance.BackColor = appointment.BarColor;
            appointment.Appearance.ForeColor = GuiResources.HmbColor.AppointmentFontColor(task.Status);
            appointment.Appearance.FontData.Bold = DefaultableBoolean.True;

            appointment.Locked = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedulerForm));
            this.splitContainer = new Dravelin.SharedGui.Forms.InvSplitContainer();
            this.monthView = new Dravelin.SharedGui.Forms.InvMonthViewMulti();
            this.calendarInfo = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
            this.calendarLook = new Dravelin.SharedGui.Forms.InvCalendarLook(this.components);
            this.titleMonthView = new Dravelin.SharedGui.Forms.InvTitle();
            this.dayView = new Dravelin.SharedGui.Forms.InvDayView();
            this.titleDayView = new Dravelin.SharedGui.Forms.InvTitle();
            this.buttonClose = new Dravelin.SharedGui.Forms.InvButton();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.monthView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dayView)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.monthView);
            this.splitContainer.Panel1.Controls.Add(this.titleMonthView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.dayView);
            this.splitContainer.Panel2.Controls.Add(this.titleDayView);
            this.splitContainer.Panel2.Controls.Add(this.buttonClose);
            this.splitContainer.Size = new System.Drawing.Size(632, 453);
            this.splitContainer.SplitterDistance = 160;
            this.splitContainer.TabIndex = 0;
            // 
            // monthView
            // 
            this.monthView.BackColor = System.Drawing.SystemColors.Window;
            this.monthView.CalendarAlign = System.Drawing.ContentAlignment.TopCenter;
            this.monthView.CalendarInfo = this.calendarInfo;
            this.monthView.CalendarLook = this.calendarLook;
            this.monthView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.monthView.Location = new System.Drawing.Point(0, 22);
            this.monthView.MonthDimensions = new System.Drawing.Size(1, 3);
            this.monthView.Name = "monthView";
            this.monthView.ResizeMode = Infragistics.Win.UltraWinSchedule.ResizeMode.None;
            this.monthView.Size = new System.Drawing.Size(160, 431);
            this.monthView.TabIndex = 5;
            // 
            // calendarInfo
            // 
            this.calendarInfo.DataBindingsForAppointments.BindingContextControl = this;
            this.calendarInfo.DataBindingsForOwners.BindingContextControl = this;
            // 
            // titleMonthView
            // 
            this.titleMonthView.Location = new System.Drawing.Point(0, 0);
            this.titleMonthView.Name = "titleMonthView";
            this.titleMonthView.Size = new System.Drawing.Size(160, 22);
            this.titleMonthView.TabIndex = 1;
            this.titleMonthView.Text = "titleMonthView";
            // 
            // dayView
            // 
            this.dayView.CalendarInfo = this.calendarInfo;
            this.dayView.CalendarLook = this.calendarLook;
            this.dayView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dayView.Location = new System.Drawing.Point(0, 22);
            this.dayView.Name = "dayView";
            this.dayView.Size = new System.Drawing.Size(468, 431);
            this.dayView.TabIndex = 0;
            this.dayView.Text = "dayView";
            // 
            // titleDayView
            // 
            this.titleDayView.Location = new System.Drawing.Point(0, 0);
            this.titleDayView.Name = "titleDayView";
            this.titleDayView.Size = new System.Drawing.Size(468, 22);
            this.titleDayView.TabIndex = 1;
            this.titleDayView.Text = "titleDayView";
            this.titleDayView.TitleType = Dravelin.SharedGui.Common.InvTitleType.Low;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(379, 0);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(89, 23);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "buttonClose";
            // 
            // SchedulerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(632, 453);
            this.Controls.Add(this.splitContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "SchedulerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SchedulerForm";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.monthView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dayView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion        
    }
}

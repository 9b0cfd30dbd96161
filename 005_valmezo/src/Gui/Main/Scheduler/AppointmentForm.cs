/*
 * Runs a small modal dialog that edits the start date and time of one scheduled migration task
 * shown as a calendar appointment. The constructor takes the appointment and reads its task
 * manager from the Tag. OnShown loads the task's start into a date box and a time box. When the
 * dialog closes with OK, OnClosing joins the two boxes into a new start, saves the task through
 * the current migration manager and moves the appointment to match.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;

using Dravelin.SharedCore.Common;

using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Gui.Utils;

using Dravelin.Valmezo.Client.Tools.MigrationProcess;

using Infragistics.Shared;
using Infragistics.Win.UltraWinSchedule;

namespace Dravelin.Valmezo.Client.Gui.Main.Scheduler {
    internal class AppointmentForm : InvForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private InvLabel labelStartTime;
        private InvTimeBox timeStart;
        private InvDateBox dateStart;
        private InvButton buttonOK;
        private InvButton buttonCancel;

        private MigrationTaskManager taskManager;
        private Appointment appointment;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppointmentForm));
            this.labelStartTime = new Dravelin.SharedGui.Forms.InvLabel();
            this.timeStart = new Dravelin.SharedGui.Forms.InvTimeBox();
            this.dateStart = new Dravelin.SharedGui.Forms.InvDateBox();
            this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            ((System.ComponentModel.ISupportInitialize)(this.dateStart)).BeginInit();
            this.SuspendLayout();
            // 
            // labelStartTime
            // 
            this.labelStartTime.Location = new System.Drawing.Point(10, 14);
            this.labelStartTime.Name = "labelStartTime";
            this.labelStartTime.Size = new System.Drawing.Size(100, 15);
            this.labelStartTime.TabIndex = 0;
            this.labelStartTime.Text = "labelStartTime";
            // 
            // timeStart
            // 
            this.timeStart.Location = new System.Drawing.Point(222, 10);
            this.timeStart.Name = "timeStart";
            this.timeStart.Size = new System.Drawing.Size(100, 20);
            this.timeStart.TabIndex = 2;
            this.timeStart.Text = "timeStart";
            // 
            // dateStart
            // 
            this.dateStart.Location = new System.Drawing.Point(116, 10);
            this.dateStart.Name = "dateStart";
            this.dateStart.Size = new System.Drawing.Size(100, 21);
            this.dateStart.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(166, 40);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 22);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "buttonOK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(247, 40);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // AppointmentForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(332, 72);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.timeStart);
            this.Controls.Add(this.dateStart);
            this.Controls.Add(this.labelStartTime);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AppointmentForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AppointmentForm";
            ((System.ComponentModel.ISupportInitialize)(this.dateStart)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private AppointmentForm() {
            InitializeComponent();
        }

        public AppointmentForm(Appointment appointment)
            : this() {
            this.appointment = appointment;
            // The cast needs the appointment's Tag to hold a MigrationTaskManager, as
            // SchedulerForm sets it. Any other Tag throws here.
            taskManager = (MigrationTaskManager)appointment.Tag;
        }

        public override void Translate() {
            Text = Translator.GetString(GetType(), "Title");

            labelStartTime.Text = Translator.GetString(GetType(), "labelStartTime");

            buttonOK.Text = GuiCommonStrings.GetButtonName("OK");
            buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
        }

        protected override void OnShown(EventArgs e) {
            // Both boxes get the same DateTime, but OnClosing later uses only the date from one
            // and only the time of day from the other.
            dateStart.Value = taskManager.Task.StartDateTime;
            timeStart.Value = taskManager.Task.StartDateTime;
        }

        protected override void OnClosing(CancelEventArgs e) {
            if (DialogResult == DialogResult.OK) {
                // For example, a date box on day D at any hour plus a time box at 14:30 gives D at
                // 14:30, whatever date the time box itself holds.
                taskManager.Task.StartDateTime = dateStart.DateTime.Date + ((DateTime)timeStart.Value).TimeOfDay;

                // A failed save only shows a message. The dialog still closes, and the appointment
                // below is still moved to the new start.
                try {
                    MigrationManager.Current.SaveTask(taskManager);
                } catch (HmbException ex) {
                    InvMessageBox.ShowError(this, ex.Message);
                }

                appointment.StartDateTime = taskManager.Task.StartDateTime;
                // End is set equal to start, so the appointment stays a zero-length marker at the
                // task's start time.
                appointment.EndDateTime = taskManager.Task.StartDateTime;
            }
        }
    }
}

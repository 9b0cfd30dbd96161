/*
 * Shows a fixed dialog with the task's description over a marquee progress bar and runs the task
 * on a BackgroundWorker once the form is shown. DoWork calls the task off the UI thread. The
 * completion handler clears the wait cursor, reports any exception and closes the form with OK or
 * Abort. The handlers attached in InitEventHandlers must be in place before OnShown starts the
 * worker, or the task never runs and the form never closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Common.Background;

namespace Dravelin.SharedGui.Forms.Specialized
{
    /// <summary>
    /// A wait form that runs a <see cref="InvBackgroundTask"/> out of the UI thread when it is shown and closes at the task's end.
    /// </summary>
    public class InvBackgroundTaskForm : InvForm
    {
        #region Fields

        private readonly InvBackgroundTask task;
        private BackgroundWorker worker;
        private InvLabel labelDescription;
        private InvProgressBar progressBar;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InvBackgroundTaskForm"/> class.
        /// </summary>
        /// <param name="task">The task to run.</param>
        public InvBackgroundTaskForm(InvBackgroundTask task)
        {
            this.task = task;
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelDescription = new InvLabel();
            this.progressBar = new InvProgressBar();
            this.worker = new BackgroundWorker();
            this.SuspendLayout();
            // 
            // labelDescription
            // 
            this.labelDescription.Location = new Point(12, 12);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new Size(326, 30);
            this.labelDescription.TabIndex = 0;
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 48);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(326, 18);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 1;
            // 
            // InvBackgroundTaskForm
            // 
            this.ClientSize = new Size(350, 80);
            this.ControlBox = false;
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InvBackgroundTaskForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion

        #region Methods

        /// <seealso cref="InvForm.InitEventHandlers"/>
        protected override void InitEventHandlers()
        {
            // DoWork runs on a thread-pool thread, so the task must not touch the form's controls.
            this.worker.DoWork += new DoWorkEventHandler(this.OnDoWork);
            this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnWorkCompleted);
        }

        /// <seealso cref="InvForm.Translate"/>
        public override void Translate()
        {
            this.Text = System.Windows.Forms.Application.ProductName;
            this.labelDescription.Text = this.task.Description;
        }

        /// <summary>
        /// Starts the task when the form is shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.WaitCursor = true;
            // Returns at once, leaving the UI thread free to animate the marquee while the task
            // runs.
            this.worker.RunWorkerAsync();
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            this.task.PerformTask();
        }

        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.WaitCursor = false;
            // An exception thrown by PerformTask is caught by the worker and arrives here as
            // e.Error, on the thread that started the worker.
            if (e.Error != null)
            {
                Log.Error(e.Error.Message, e.Error);
                InvMessageBox.ShowError(this, e.Error.Message);
            }
            // OK only when the task ended without an exception and Abort otherwise, so the caller
            // of ShowDialog can tell the two apart.
            this.DialogResult = e.Error == null ? DialogResult.OK : DialogResult.Abort;
            this.Close();
        }

        #endregion
    }
}

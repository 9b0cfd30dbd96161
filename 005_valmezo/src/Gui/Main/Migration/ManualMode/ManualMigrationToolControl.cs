/*
 * A panel for a single manual migration task, with a properties editor, a Start/Stop button, a
 * Monitor button and a status label. The control gets its task manager from
 * MigrationManager.Current, either the existing manual one or one made by adding a new task, and
 * subscribes to the task's StatusChanged event. Starting saves the edited properties, reads the
 * license info and then starts the manager. Status changes refresh the UI and save the task again.
 * When the task finishes, the control shows a result message taken from the migration log or from
 * the task status.
 */
using System;
using System.Windows.Forms;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Gui.Main.License;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.SharedCore.Tools.InvToolContainers;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.License.Enums;
using Dravelin.SharedGui.Forms.Specialized.Tips;
using Dravelin.Valmezo.Client.Helpers;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration.ManualMode
{
	internal class ManualMigrationToolControl : MigrationToolControl
	{
		/// <summary>
		/// Null until LoadTask or AddTask runs. The button handlers, UpdateUI and
		/// OnTaskStatusChanged dereference it directly, so one of those two methods must be called
		/// first.
		/// </summary>
		private MigrationTaskManager taskManager;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private SharedGui.Forms.InvTitle titleMigrationTool;
		private SharedGui.Forms.InvPanel panelTask;
		private SharedGui.Forms.InvButton buttonStart;
		private SharedGui.Forms.InvButton buttonMonitor;
		private SharedGui.Forms.InvLabel labelTaskStatus;
		private ManualMigrationPropertiesControl manualMigrationPropertiesControl;

		public ManualMigrationToolControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void InitChildControls()
		{
			manualMigrationPropertiesControl.Initialize();
			labelTaskStatus.Text = string.Empty;
		}

		protected override void InitEventHandlers()
		{
			buttonStart.Click += new EventHandler(OnStartClicked);
			buttonMonitor.Click += new EventHandler(OnMonitorClicked);
		}

		public override void ApplyStyle()
		{
			base.ApplyStyle();

			//Apply font for "Task:" label
			labelTaskStatus.Font = GuiResources.HmbFont.Bold;
		}

		public override void Translate()
		{
			titleMigrationTool.Text = SharedCore.Common.Translator.GetString(this.GetType(), "titleMigrationTool");
			buttonMonitor.Text = GuiCommonStrings.GetButtonName("Monitor");
			
			TranslateButtonStart();
			
			ToolTipManager.SetToolTip(buttonMonitor, new SharedGui.Forms.InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationToolControl), "Monitor")));
			ToolTipManager.SetToolTip(titleMigrationTool, new SharedGui.Forms.InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(this.GetType(), "Caption")));
		}

		/// <summary>
		/// Shows "Stop" while the task is running and "Start" otherwise, including when there is no
		/// task manager yet. The same word selects both the button text and the tooltip key.
		/// </summary>
		private void TranslateButtonStart()
		{
			string btnString = 
				(taskManager != null && taskManager.Task.IsRunning) ? 
					"Stop" : "Start";
			buttonStart.Text = GuiCommonStrings.GetButtonName(btnString);
			ToolTipManager.SetToolTip(buttonStart, new SharedGui.Forms.InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(typeof(MigrationToolControl), btnString)));
		}

		public void ShowSourceServerBalloon()
		{
			manualMigrationPropertiesControl.ShowSourceServerBalloon();
		}

		public override void SetSourceServer(SharedCore.Net.InvComputer computer)
		{
			manualMigrationPropertiesControl.SetSourceServer(computer);
		}

		/// <summary>
		/// Unhooks the status handler from the previous manager and removes that manager from
		/// MigrationManager before switching, so the old task no longer updates this control. It
		/// then loads the new task into the properties editor. newTaskManager must not be null.
		/// </summary>
		private void SetTaskManager(MigrationTaskManager newTaskManager)
		{
			if (taskManager != null)
			{
				taskManager.Task.StatusChanged -= new EventHandler(OnTaskStatusChanged);
				MigrationManager.Current.RemoveTask(taskManager);
			}

			taskManager = newTaskManager;
			taskManager.Task.StatusChanged += new EventHandler(OnTaskStatusChanged);
			manualMigrationPropertiesControl.SetData(taskManager.Task);
		}

		/// <summary>
		/// Reuses the manual task that MigrationManager already holds. Otherwise it creates a new
		/// MigrationTask through AddTask, which registers the task and then either starts it or
		/// refreshes the UI.
		/// </summary>
		public void LoadTask()
		{
			if (MigrationManager.Current.ManualTaskManager != null)
			{
				SetTaskManager(MigrationManager.Current.ManualTaskManager);
				UpdateUI();
			}
			else
			{
				AddTask(new MigrationTask());
			}
		}

		/// <summary>
		/// Only HmbException is caught and shown to the user; any other exception from SaveTask
		/// propagates to the caller.
		/// </summary>
		private void TryToSaveTask()
		{
			try
			{
				MigrationManager.Current.SaveTask(taskManager);
			}
			catch (HmbException ex)
			{
				SharedGui.Forms.InvMessageBox.ShowError(this, ex.Message);
			}
		}

		/// <summary>
		/// GetData copies the editor values into the task first, so the saved task matches what the
		/// user sees.
		/// </summary>
		public void SaveTask()
		{
			manualMigrationPropertiesControl.GetData();
			TryToSaveTask();
		}

		/// <summary>
		/// Registers the task and takes over the manager that MigrationManager returns. If the task
		/// has StartImmediately set and TaskChecker accepts it, the task is started the same way as
		/// with the Start button; otherwise only the UI is refreshed.
		/// </summary>
		public override void AddTask(MigrationTask task)
		{
			SetTaskManager(MigrationManager.Current.AddTask(task, true));

			TaskChecker taskChecker = new TaskChecker(taskManager.Task, this);
			if (taskManager.Task.StartImmediately && taskChecker.CheckTask())
			{
				// Signalled false before starting, and true again after a license failure here or
				// when the task finishes in OnTaskStatusChanged.
				InvokeAddTaskStatusChanged(false);
				try
				{
					// A ProductActivationException thrown anywhere in this block skips the
					// remaining steps. If GetLicenseInfo fails, the bad-sector handler is not
					// hooked and the manager is not started.
					ValmezoActivator hmblAtivator = SharedCore.Application.InvApplication.ProductActivator as ValmezoActivator;
					hmblAtivator.GetLicenseInfo();
					taskManager.CheckOperationStatusEvent += new BaseMigrationTaskManager.CheckOperationStatusDelegate(OnCheckOperation);
					taskManager.Start();
					TipForm.ShowTip("ManualMigrationStartedUseMonitor");
				}
				catch (SharedCore.License.ProductActivationException exp)
				{
					// For a Trial error the expired-trial dialog is shown first. Cancel returns at
					// once, without logging and with the signal still false. Any other answer
					// falls through to logging, signalling true and showing the warning.
					if (exp.ErrorCode == LicenseServerResponseCode.Trial)
					{
						TrialPeriodExpiredDialog dlg = new TrialPeriodExpiredDialog();
						dlg.Initialize();
						if (dlg.ShowDialog() == DialogResult.Cancel)
						{
							return;
						}
					}
					SharedCore.Common.Log.Error(exp);
					InvokeAddTaskStatusChanged(true);
					SharedGui.Forms.InvMessageBox.ShowWarning(this, exp.Message);
				}
			}
			else
			{
				UpdateUI();
			}
		}

		/// <summary>
		/// Acts as a toggle: a running task is stopped. Otherwise the task is started only when the
		/// properties pass CheckTaskIntegrity, and it is saved first so the run uses the edited
		/// values.
		/// </summary>
		private void OnStartClicked(object sender, EventArgs e)
		{
			if (!taskManager.Task.IsRunning)
			{
				if (manualMigrationPropertiesControl.CheckTaskIntegrity())
				{
					SaveTask();

					InvokeAddTaskStatusChanged(false);

					try
					{
						ValmezoActivator hmblAtivator = SharedCore.Application.InvApplication.ProductActivator as ValmezoActivator;
						hmblAtivator.GetLicenseInfo();
						taskManager.CheckOperationStatusEvent += new BaseMigrationTaskManager.CheckOperationStatusDelegate(OnCheckOperation);
						taskManager.Start();
						TipForm.ShowTip("ManualMigrationStartedUseMonitor");
					}
					catch (SharedCore.License.ProductActivationException exp)
					{
						if (exp.ErrorCode == LicenseServerResponseCode.Trial)
						{
							TrialPeriodExpiredDialog dlg = new TrialPeriodExpiredDialog();
							dlg.Initialize();
							if (dlg.ShowDialog() == DialogResult.Cancel)
							{
								return;
							}
						}
						SharedCore.Common.Log.Error(exp);
						InvokeAddTaskStatusChanged(true);
						SharedGui.Forms.InvMessageBox.ShowWarning(this, exp.Message);
					}
				}
			}
			else
			{
				taskManager.Stop();
			}
		}

		private void OnMonitorClicked(object sender, EventArgs e)
		{
			MigrationMonitorForm form = new MigrationMonitorForm(taskManager);
			form.Initialize();
			form.ShowMonitor();
		}

		/// <summary>
		/// StatusChanged can be raised off the UI thread, so the handler runs itself again through
		/// Invoke and returns. Everything after that check runs on the control's thread.
		/// </summary>
		private void OnTaskStatusChanged(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new EventHandler(OnTaskStatusChanged), new object[] { sender, e });
				return;
			}

			UpdateUI();
			
			// try to save task
			// it need for save information about bad cluster
			// in task properties
			TryToSaveTask();

			// Scans the migration log and stops at the first entry whose exception wraps an
			// HmbValidationException, or an InvToolException with the BadInstallFolder code. That
			// entry decides the message.
			if (taskManager.Task.IsFinished)
			{
				InvokeAddTaskStatusChanged(true);

				string message = null;
				var logItems = taskManager.MigrationLog.ItemsEnumerator;
				while (logItems.MoveNext())
				{
					ApplicationException err = logItems.Current.Exception;

					InvToolException invToolException = err.InnerException as InvToolException;
					HmbValidationException hmbValidationException = err.InnerException as HmbValidationException;

					if (hmbValidationException != null)
					{
						message = hmbValidationException.Message;
						break;
					}

					if (invToolException != null && invToolException.Code == (int)InvToolExitCode.BadInstallFolder)
					{
						message = SharedCore.Common.Translator.GetString("ME_BadInstallFolder_SetupFolderNotSpecified");
						break;
					}
				}

				// Without such an entry, the message key is built from the status name; for
				// example, Succeeded gives MI_TaskFinished_Succeeded. A task that succeeded also
				// gets its duration, so 1 h 5 min 3 s is shown as 01:05:03.
				if (message == null)
				{
					message = SharedCore.Common.Translator.GetString("MI_TaskFinished_" + taskManager.Task.Status);
					if (taskManager.Task.Status == MigrationTaskStatus.Succeeded)
					{
						message += String.Format(
							"\n\n" + SharedCore.Common.Translator.GetString("MI_TaskTime") + ": {0:00}:{1:00}:{2:00}",
							taskManager.Task.MigrationTime.Hours,
							taskManager.Task.MigrationTime.Minutes,
							taskManager.Task.MigrationTime.Seconds);
					}
				}

				SharedGui.Forms.InvMessageBox.ShowInfo(
					this, 
					message,
					SharedCore.Common.Translator.GetString("MI_TaskFinished_Title_" + taskManager.Task.Status));
			}
		}
		
		/// <summary>
		/// Locks the properties editor while the task runs and disables Start while a stop is
		/// pending. Monitor is enabled once the task has left the not-started state.
		/// </summary>
		private void UpdateUI()
		{
			manualMigrationPropertiesControl.Active = !taskManager.Task.IsRunning;
			
			TranslateButtonStart();
			buttonStart.Enabled = !taskManager.Task.IsStopPending;
				
			labelTaskStatus.Text = 
				Dravelin.SharedCore.Common.Translator.GetString(GetType(), "labelTaskStatus") + " " + 
				SharedCore.Common.Translator.GetString(taskManager.Task.Status);

			buttonMonitor.Enabled = (!taskManager.Task.IsNotStarted);
		}

		/// <summary>
		/// Answers the manager's bad-sector question. It returns true, meaning skip the bad
		/// sectors, only when the user clicks Yes. The question is shown over Program.mainForm and
		/// its text is not translated.
		/// </summary>
		private bool OnCheckOperation(ResponseToolStatus status)
		{
			return SharedGui.Forms.InvMessageBox.ShowQuestion(Program.mainForm,
				"There are bad sectors starting from offset " + status.CurrentOperationString +
				". Do you want to skip all bad sectors ? " +
				"(If you press cancel, convertion will be terminated). ", 
				"Warning ! Bad sectors.") == DialogResult.Yes;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.panelTask = new Dravelin.SharedGui.Forms.InvPanel();
            this.buttonMonitor = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonStart = new Dravelin.SharedGui.Forms.InvButton();
            this.labelTaskStatus = new Dravelin.SharedGui.Forms.InvLabel();
            this.titleMigrationTool = new Dravelin.SharedGui.Forms.InvTitle();
            this.manualMigrationPropertiesControl = new Dravelin.Valmezo.Client.Gui.Main.Migration.ManualMode.ManualMigrationPropertiesControl();
            this.panelTask.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTask
            // 
            this.panelTask.Controls.Add(this.buttonMonitor);
            this.panelTask.Controls.Add(this.buttonStart);
            this.panelTask.Controls.Add(this.labelTaskStatus);
            this.panelTask.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelTask.Location = new System.Drawing.Point(0, 456);
            this.panelTask.MinimumSize = new System.Drawing.Size(0, 42);
            this.panelTask.Name = "panelTask";
            this.panelTask.Size = new System.Drawing.Size(520, 42);
            this.panelTask.TabIndex = 2;
            // 
            // buttonMonitor
            // 
            this.buttonMonitor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonMonitor.Location = new System.Drawing.Point(410, 10);
            this.buttonMonitor.Name = "buttonMonitor";
            this.buttonMonitor.Size = new System.Drawing.Size(100, 22);
            this.buttonMonitor.TabIndex = 2;
            this.buttonMonitor.Text = "buttonMonitor";
            // 
            // buttonStart
            // 
            this.buttonStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonStart.Location = new System.Drawing.Point(10, 10);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(100, 22);
            this.buttonStart.TabIndex = 0;
            this.buttonStart.Text = "buttonStart";
            // 
            // labelTaskStatus
            // 
            this.labelTaskStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTaskStatus.Location = new System.Drawing.Point(192, 15);
            this.labelTaskStatus.Name = "labelTaskStatus";
            this.labelTaskStatus.Size = new System.Drawing.Size(212, 15);
            this.labelTaskStatus.TabIndex = 1;
            this.labelTaskStatus.Text = "labelTaskStatus";
            // 
            // titleMigrationTool
            // 
            this.titleMigrationTool.Dock = System.Windows.Forms.DockStyle.Top;
            this.titleMigrationTool.Location = new System.Drawing.Point(0, 0);
            this.titleMigrationTool.Name = "titleMigrationTool";
            this.titleMigrationTool.Size = new System.Drawing.Size(520, 22);
            this.titleMigrationTool.TabIndex = 0;
            this.titleMigrationTool.Text = "titleMigrationTool";
            this.titleMigrationTool.TitleType = Dravelin.SharedGui.Common.InvTitleType.Center;
            // 
            // manualMigrationPropertiesControl
            // 
            this.manualMigrationPropertiesControl.AutoScroll = true;
            this.manualMigrationPropertiesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.manualMigrationPropertiesControl.Location = new System.Drawing.Point(0, 22);
            this.manualMigrationPropertiesControl.Name = "manualMigrationPropertiesControl";
            this.manualMigrationPropertiesControl.Size = new System.Drawing.Size(520, 434);
            this.manualMigrationPropertiesControl.TabIndex = 1;
            // 
            // ManualMigrationToolControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.manualMigrationPropertiesControl);
            this.Controls.Add(this.titleMigrationTool);
            this.Controls.Add(this.panelTask);
            this.Name = "ManualMigrationToolControl";
            this.Size = new System.Drawing.Size(520, 498);
            this.panelTask.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}

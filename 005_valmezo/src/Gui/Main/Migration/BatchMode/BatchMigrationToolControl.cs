/*
 * Keeps the batch task list in step with MigrationManager.Current and with the task buttons of the
 * main window's toolbar. Each task manager gets a BatchMigrationTaskControl stacked in panelTasks.
 * Selecting one loads its task into the single shared properties control, and only the selected
 * task can be in Add or Edit mode. Adding, editing, saving, cancelling and removing go through
 * MigrationManager first, then update the list and the selection, and UpdateToolbar sets which
 * buttons are enabled. Task status changes also refresh the toolbar.
 */
using System;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode
{
	/// <summary>
	/// Batch conversion tool of the main window: the list of batch tasks (one <see cref="BatchMigrationTaskControl"/>
	/// a task) above the <see cref="BatchMigrationPropertiesControl"/> of the selected task. It answers the task
	/// buttons of the main window's toolbar and keeps their state.
	/// </summary>
	internal class BatchMigrationToolControl : MigrationToolControl
	{
		#region Fields

		/// <summary>
		/// The task shown in the properties control, or null when the list is empty; EditMode and
		/// every toolbar state are read from it.
		/// </summary>
		private BatchMigrationTaskControl selectedTaskControl;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private InvTitle titleMigrationTool;
		private InvSplitContainer splitContainer;
		private InvPanel panelTasks;
		private BatchMigrationPropertiesControl batchMigrationPropertiesControl;

		#endregion

		#region Constructors

		public BatchMigrationToolControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether the selected task is being added or edited.
		/// </summary>
		public bool EditMode
		{
			// Edit mode belongs only to the selected task, so with nothing selected it is false.
			get { return selectedTaskControl != null && selectedTaskControl.EditMode; }
		}

		#endregion

		#region InvUserControl

		protected override void InitChildControls()
		{
			batchMigrationPropertiesControl.Initialize();
			batchMigrationPropertiesControl.Visible = false;
		}

		protected override void InitEventHandlers()
		{
			batchMigrationPropertiesControl.SaveClicked += OnPropertiesSaveClicked;
			batchMigrationPropertiesControl.CancelClicked += OnPropertiesCancelClicked;

			// These events are reached through the MainForm type, not an instance; each toolbar
			// button press is routed to one of the handlers below.
			MainForm.toolButtonNewTaskClicked += OnToolNewTaskClicked;
			MainForm.toolButtonRemoveTaskClicked += OnToolRemoveTaskClicked;
			MainForm.toolButtonEditTaskClicked += OnToolEditTaskClicked;
			MainForm.toolButtonStartTaskClicked += OnToolStartTaskClicked;
			MainForm.toolButtonStopTaskClicked += OnToolStopTaskClicked;
			MainForm.toolButtonTaskMonitorClicked += OnToolTaskMonitorClicked;
		}

		public override void Translate()
		{
			titleMigrationTool.Text = Translator.GetString(GetType(), "titleMigrationTool");
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Shows the saved batch tasks that <see cref="MigrationManager"/> has loaded.
		/// </summary>
		public void LoadTasks()
		{
			foreach (MigrationTaskManager taskManager in MigrationManager.Current.BatchTaskManagers)
			{
				AddTaskControl(taskManager);
			}
			// AddTaskControl moves every new control to index 0, so the highest index holds the
			// earliest task still listed. That task is selected once all are loaded; with no
			// tasks, null is passed and the properties stay hidden.
			SelectTaskControl(panelTasks.Controls.Count > 0 ? (BatchMigrationTaskControl)panelTasks.Controls[panelTasks.Controls.Count - 1] : null);
		}

		public override void AddTask(MigrationTask task)
		{
			AddTask(task, true);
		}

		/// <summary>
		/// Adds a batch task: a completed task is saved at once, another is opened for editing.
		/// </summary>
		public void AddTask(MigrationTask task, bool completed)
		{
			MigrationTaskManager taskManager;
			try
			{
				// When MigrationManager refuses the task with an HmbException, its message is
				// shown and no control is added.
				taskManager = MigrationManager.Current.AddTask(task, completed);
			}
			catch (HmbException ex)
			{
				InvMessageBox.ShowError(this, ex.Message);
				return;
			}
			BatchMigrationTaskControl taskControl = AddTaskControl(taskManager);
			if (!completed)
			{
				// Mode and Active are set after AddTaskControl because its SelectTaskControl call
				// sets Active from the task's mode, which does not say Add yet at that point.
				taskControl.Mode = BatchMigrationTaskControl.TaskMode.Add;
				batchMigrationPropertiesControl.Active = true;
				UpdateToolbar();
			}
		}

		/// <summary>
		/// Shows a task that <see cref="MigrationManager"/> already holds and selects it unless another is being edited.
		/// </summary>
		public BatchMigrationTaskControl AddTaskControl(MigrationTaskManager taskManager)
		{
			BatchMigrationTaskControl taskControl = new BatchMigrationTaskControl();
			taskControl.Initialize();
			taskControl.TaskManager = taskManager;
			taskControl.Dock = DockStyle.Top;
			taskControl.Clicked += OnTaskControlClicked;
			taskControl.EditClicked += OnTaskControlEditClicked;
			taskControl.StartedManual += OnTaskStatusChanged;
			taskManager.Task.StatusChanged += OnTaskStatusChanged;

			panelTasks.Controls.Add(taskControl);
			// Add appends the control at the end and BringToFront moves it to index 0. LoadTasks
			// and RemoveTaskControl rely on this order when they pick the control at the highest
			// index.
			taskControl.BringToFront();
			// While another task is being added or edited, the selection stays on that task and
			// the new control is only listed.
			if (!EditMode)
			{
				SelectTaskControl(taskControl);
			}
			return taskControl;
		}

		/// <summary>
		/// Saves the task being edited.
		/// </summary>
		/// <returns>false when the task's data do not pass the checks.</returns>
		public bool SaveTask()
		{
			// True when no task is being edited; otherwise the properties control's checks decide.
			return !EditMode || batchMigrationPropertiesControl.Save();
		}

		/// <summary>
		/// Tells whether the selection may leave the selected task; warns when it is being edited.
		/// </summary>
		public bool AllowUnselectTask()
		{
			if (EditMode)
			{
				InvMessageBox.ShowWarning(this, Translator.GetString("MW_SaveOrCancelBeforeAddTask"));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the task being edited, or null.
		/// </summary>
		public MigrationTask GetEditingTask()
		{
			return EditMode ? selectedTaskControl.TaskManager.Task : null;
		}

		/// <summary>
		/// Gets the source server of the task being edited, or null.
		/// </summary>
		public InvComputer GetSourceServer()
		{
			MigrationTask task = GetEditingTask();
			return task != null ? task.SourceServer : null;
		}

		public override void SetSourceServer(InvComputer computer)
		{
			if (EditMode)
			{
				batchMigrationPropertiesControl.SetSourceServer(computer);
			}
		}

		public void LoadSplitter()
		{
			try
			{
				// A stored 0 means no distance has been saved, so the designer's 150 stays.
				if (UserSettings.Current.MigrationToolSplitter != 0)
				{
					splitContainer.SplitterDistance = UserSettings.Current.MigrationToolSplitter;
				}
			}
			catch (Exception ex)
			{
				// SplitContainer throws when a distance does not fit its current size; the error
				// is logged and the current distance is kept.
				Log.Error(String.Format("Incorrect Splitter Distance: {0}. Current value: {1}", UserSettings.Current.MigrationToolSplitter, splitContainer.SplitterDistance), ex);
			}
		}

		public void CloseSplitter()
		{
			// Stores the current distance and saves the settings so that LoadSplitter can read it
			// back.
			UserSettings.Current.MigrationToolSplitter = splitContainer.SplitterDistance;
			UserSettings.Current.Save();
		}

		#endregion

		#region Private methods

		private void SelectTaskControl(BatchMigrationTaskControl taskControl)
		{
			// The old control loses its highlight before the field changes. The new one is
			// highlighted and its task is loaded into the properties, which are editable only when
			// that task is in Add or Edit mode.
			if (selectedTaskControl != null)
			{
				selectedTaskControl.Selected = false;
			}
			selectedTaskControl = taskControl;
			if (selectedTaskControl != null)
			{
				selectedTaskControl.Selected = true;
				batchMigrationPropertiesControl.SetData(selectedTaskControl.TaskManager.Task);
				batchMigrationPropertiesControl.Active = selectedTaskControl.EditMode;
			}
			batchMigrationPropertiesControl.Visible = selectedTaskControl != null;
			UpdateToolbar();
		}

		private void EditTask(BatchMigrationTaskControl taskControl)
		{
			// Moving to another task is refused while one is being edited; editing the task that
			// is already selected needs no check.
			if (taskControl != selectedTaskControl && !AllowUnselectTask())
				return;

			SelectTaskControl(taskControl);
			// When MigrationManager does not allow edit mode, the task stays selected but
			// read-only.
			if (MigrationManager.Current.EnterToEditMode(taskControl.TaskManager))
			{
				taskControl.Mode = BatchMigrationTaskControl.TaskMode.Edit;
				batchMigrationPropertiesControl.Active = true;
				UpdateToolbar();
			}
		}

		private void RemoveTaskControl(BatchMigrationTaskControl taskControl)
		{
			MigrationManager.Current.RemoveTask(taskControl.TaskManager);
			taskControl.TaskManager.Task.StatusChanged -= OnTaskStatusChanged;
			panelTasks.Controls.Remove(taskControl);
			taskControl.Dispose();

			// Cleared first so that SelectTaskControl does not set Selected on the control just
			// disposed. The earliest listed task, or none, then becomes selected.
			selectedTaskControl = null;
			SelectTaskControl(panelTasks.Controls.Count > 0 ? (BatchMigrationTaskControl)panelTasks.Controls[panelTasks.Controls.Count - 1] : null);
		}

		private void UpdateToolbar()
		{
			MainForm mainForm = Program.mainForm as MainForm;
			if (mainForm == null)
				return;

			MigrationTask task = selectedTaskControl != null ? selectedTaskControl.TaskManager.Task : null;
			// idle means a task is selected, not being edited and not running. Example: a saved
			// task that is not running gives idle true, which enables remove and edit. The same
			// task in Edit mode disables new, remove and edit and enables save and cancel.
			bool idle = task != null && !EditMode && !task.IsRunning;

			mainForm.EnableButtonNewTask(!EditMode);
			mainForm.EnableButtonRemoveTask(idle);
			mainForm.EnableButtonEditTask(idle);
			mainForm.EnableButtonSaveTask(EditMode);
			mainForm.EnableButtonCancelTask(EditMode);
			// idle being true proves that task and selectedTaskControl are not null, so the rest
			// of the expression cannot dereference null.
			mainForm.EnableButtonStartTask(idle && !task.IsStopPending && selectedTaskControl.TaskManager.CanStartTaskManual());
			mainForm.EnableButtonStopTask(task != null && task.IsRunning && !task.IsStopPending);
			// Enabled for a selected task whose IsNotStarted is false, while no task is being
			// edited.
			mainForm.EnableButtonTaskMonitor(task != null && !EditMode && !task.IsNotStarted);
		}

		#endregion

		#region Event handlers

		private void OnTaskControlClicked(object sender, EventArgs e)
		{
			// While a task is edited, any click, even on that task, only shows the warning.
			if (AllowUnselectTask())
			{
				SelectTaskControl((BatchMigrationTaskControl)sender);
			}
		}

		private void OnTaskControlEditClicked(object sender, EventArgs e)
		{
			EditTask((BatchMigrationTaskControl)sender);
		}

		private void OnTaskStatusChanged(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				// A status change may arrive on another thread; Invoke runs the handler again on
				// the UI thread before the toolbar is touched.
				Invoke(new EventHandler(OnTaskStatusChanged), sender, e);
				return;
			}
			UpdateToolbar();
		}

		private void OnPropertiesSaveClicked(object sender, EventArgs e)
		{
			if (selectedTaskControl == null)
				return;

			MigrationManager.Current.ExitFromEditMode(selectedTaskControl.TaskManager);
			selectedTaskControl.Save();
			UpdateToolbar();
		}

		private void OnPropertiesCancelClicked(object sender, EventArgs e)
		{
			if (selectedTaskControl == null)
				return;

			// A task still in Add mode is removed completely, from MigrationManager and from the
			// list. An edited task leaves edit mode, and the properties are reloaded from the task
			// after the control's Cancel.
			if (selectedTaskControl.Mode == BatchMigrationTaskControl.TaskMode.Add)
			{
				RemoveTaskControl(selectedTaskControl);
				return;
			}
			MigrationManager.Current.ExitFromEditMode(selectedTaskControl.TaskManager);
			selectedTaskControl.Cancel();
			batchMigrationPropertiesControl.SetData(selectedTaskControl.TaskManager.Task);
			UpdateToolbar();
		}

		private void OnToolNewTaskClicked(object sender, EventArgs e)
		{
			if (AllowUnselectTask())
			{
				AddTask(new MigrationTask(MigrationMode.Batch), false);
			}
		}

		private void OnToolRemoveTaskClicked(object sender, EventArgs e)
		{
			// The remove button's conditions are checked again here: nothing happens without a
			// selection, while a task is edited, or while the task runs.
			if (selectedTaskControl == null || EditMode || selectedTaskControl.TaskManager.Task.IsRunning)
				return;

			if (InvMessageBox.ShowQuestion(this, Translator.GetString("MQ_RemoveTask")) == DialogResult.Yes)
			{
				RemoveTaskControl(selectedTaskControl);
			}
		}

		private void OnToolEditTaskClicked(object sender, EventArgs e)
		{
			if (selectedTaskControl != null && !EditMode)
			{
				EditTask(selectedTaskControl);
			}
		}

		private void OnToolStartTaskClicked(object sender, EventArgs e)
		{
			if (selectedTaskControl != null && !EditMode && !selectedTaskControl.TaskManager.Task.IsRunning)
			{
				selectedTaskControl.OnStartClicked(sender, e);
			}
		}

		private void OnToolStopTaskClicked(object sender, EventArgs e)
		{
			if (selectedTaskControl != null && selectedTaskControl.TaskManager.Task.IsRunning)
			{
				// Only a running task is passed on, to the same OnStartClicked method that the
				// start button uses.
				selectedTaskControl.OnStartClicked(sender, e);
			}
		}

		private void OnToolTaskMonitorClicked(object sender, EventArgs e)
		{
			if (selectedTaskControl != null && !selectedTaskControl.TaskManager.Task.IsNotStarted)
			{
				selectedTaskControl.OnMonitorClicked(sender, e);
			}
		}

		#endregion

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
			this.titleMigrationTool = new Dravelin.SharedGui.Forms.InvTitle();
			this.splitContainer = new Dravelin.SharedGui.Forms.InvSplitContainer();
			this.panelTasks = new Dravelin.SharedGui.Forms.InvPanel();
			this.batchMigrationPropertiesControl = new Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode.BatchMigrationPropertiesControl();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// titleMigrationTool
			// 
			this.titleMigrationTool.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleMigrationTool.Location = new System.Drawing.Point(0, 0);
			this.titleMigrationTool.Name = "titleMigrationTool";
			this.titleMigrationTool.Size = new System.Drawing.Size(760, 22);
			this.titleMigrationTool.TabIndex = 0;
			this.titleMigrationTool.Text = "titleMigrationTool";
			this.titleMigrationTool.TitleType = Dravelin.SharedGui.Common.InvTitleType.Center;
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(0, 22);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.splitContainer.Panel1.Controls.Add(this.panelTasks);
			this.splitContainer.Panel2.AutoScroll = true;
			this.splitContainer.Panel2.Controls.Add(this.batchMigrationPropertiesControl);
			this.splitContainer.Size = new System.Drawing.Size(760, 678);
			this.splitContainer.SplitterDistance = 150;
			this.splitContainer.TabIndex = 1;
			// 
			// panelTasks
			// 
			this.panelTasks.AutoScroll = true;
			this.panelTasks.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTasks.Location = new System.Drawing.Point(0, 0);
			this.panelTasks.Name = "panelTasks";
			this.panelTasks.Size = new System.Drawing.Size(760, 150);
			this.panelTasks.TabIndex = 0;
			// 
			// batchMigrationPropertiesControl
			// 
			this.batchMigrationPropertiesControl.AutoScroll = true;
			this.batchMigrationPropertiesControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.batchMigrationPropertiesControl.Location = new System.Drawing.Point(0, 0);
			this.batchMigrationPropertiesControl.Name = "batchMigrationPropertiesControl";
			this.batchMigrationPropertiesControl.Size = new System.Drawing.Size(760, 524);
			this.batchMigrationPropertiesControl.TabIndex = 0;
			// 
			// BatchMigrationToolControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.titleMigrationTool);
			this.MinimumSize = new System.Drawing.Size(740, 400);
			this.Name = "BatchMigrationToolControl";
			this.Size = new System.Drawing.Size(760, 700);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

/*
 * Edits the scheduling part of a batch migration task. It offers a schedule type selector, initial
 * and final date and time boxes, an interval count with a unit, and a step selector used by the
 * different-target cutover type. SetData loads a task into the controls, removes schedule types
 * that the source server does not allow, and subscribes to the task's start-time changes. GetData
 * writes the control values back before the base class finishes. UpdateUI and the step handler
 * decide which fields are visible, and Save, Cancel and Cutover Now deactivate the control and
 * raise SaveClicked or CancelClicked for the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinMaskedEdit;
using Dravelin.SharedCore;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Common.Objects.PE;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Microsoft.Win32;
using MigrationTask=Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTask;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode
{
	internal class BatchMigrationPropertiesControl : MigrationPropertiesControl
	{
		/// <summary>
		/// Raised by Save only after CheckTaskIntegrity passes. It is also raised by the Cutover
		/// Now handler, which skips that check. Subscribers receive this control as sender.
		/// </summary>
		public EventHandler SaveClicked;
		public EventHandler CancelClicked;
		/// <summary>
		/// True while a schedule-type change counts as a user action. SetData, UpdateUI and
		/// OnTypeScheduleChanged clear it while they set values themselves, so the license checks
		/// guarded by it are skipped for those changes.
		/// </summary>
		bool userAction;

		public BatchMigrationPropertiesControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The three combo boxes are filled from enum types and the date and time boxes get
		/// defaults from SetStartDateTime before any task is loaded. userAction is switched on last
		/// so these value changes do not count as user choices.
		/// </summary>
		protected override void InitChildControls()
		{
			base.InitChildControls();
			List<Enum> excludedItems = new List<Enum>();
			// The empty exclusion list offers every schedule type here. SetData repopulates the
			// list with exclusions once a task is known.
			ComboBoxManager.PopulateUltraComboEditor(comboBoxScheduleType, typeof (MigrationTask.TaskScheduleType), excludedItems);
			ComboBoxManager.PopulateUltraComboEditor(comboBoxTimeUnit, typeof (TimeUnit));
			ComboBoxManager.PopulateUltraComboEditor(comboBoxDifferentDestinationModeStep, typeof(MigrationTask.DifferentTargetStepType));
			labelFinalSyncAt.Font = GuiResources.HmbFont.Bold;
			labelInitialSyncAt.Font = GuiResources.HmbFont.Bold;
			labelScheduleType.Font = GuiResources.HmbFont.Bold;
			labelSyncInterval.Font = GuiResources.HmbFont.Bold;
			labelCurrentActivity.Font = GuiResources.HmbFont.Bold;
			buttonCutoverNow.Active = false;
			SetStartDateTime();
			userAction = true;
		}

		protected override void InitEventHandlers()
		{
			base.InitEventHandlers();

			comboBoxScheduleType.ValueChanged += OnTypeScheduleChanged;
			comboBoxDifferentDestinationModeStep.ValueChanged += OnDifferentDestinationModeStepChanged;

			buttonSave.Click += OnSaveClicked;
			// The main form's toolbar Save and Cancel events go to the same handlers, so they
			// behave like this control's own buttons.
			MainForm.toolButtonSaveTaskClicked += OnSaveClicked;

			buttonCancel.Click += OnCancelClicked;
			MainForm.toolButtonCancelTaskClicked += OnCancelClicked;

			buttonCutoverNow.Click += OnCutoverNowClicked;
		}

		public override void Translate()
		{
			base.Translate();
			buttonSave.Text = GuiCommonStrings.GetButtonName("Save");
			buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
			buttonCutoverNow.Text = Translator.GetString(GetType(), "buttonCutOverNow");

			labelScheduleType.Text = Translator.GetString(GetType(), "labelScheduleType");
			labelInitialSyncAt.Text = Translator.GetString(GetType(), "labelRanAt");
			labelSyncInterval.Text = Translator.GetString(GetType(), "labelSyncInterval");
			labelFinalSyncAt.Text = Translator.GetString(GetType(), "labelFinalSyncAt");
			labelCurrentActivity.Text = Translator.GetString(GetType(), "labelCurrentActivity");

			ToolTipManager.SetToolTip(buttonSave, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "buttonSave")));
			ToolTipManager.SetToolTip(buttonCancel, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "buttonCancel")));
			ToolTipManager.SetToolTip(comboBoxScheduleType, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "comboBoxScheduleType")));

			comboBoxScheduleType.Translate();
			comboBoxDifferentDestinationModeStep.Translate();
		}

		/// <summary>
		/// Takes effect only when the schedule type is DifferentTargetCutover. Initial shows the
		/// initial time and interval fields, Moving hides every date and interval field, and
		/// CompressMode shows them all. UpdateUI calls this directly after its own visibility
		/// settings, so the step settings win.
		/// </summary>
		void OnDifferentDestinationModeStepChanged(object sender, EventArgs e)
		{
			if (comboBoxScheduleType.Value == null)
				return;

			if (((MigrationTask.TaskScheduleType) comboBoxScheduleType.Value) == MigrationTask.TaskScheduleType.DifferentTargetCutover)
			{
				switch ((MigrationTask.DifferentTargetStepType) comboBoxDifferentDestinationModeStep.Value)
				{
					case MigrationTask.DifferentTargetStepType.Initial:
						dateBoxFinal.Visible = timeBoxFinal.Visible = labelFinalSyncAt.Visible = false;
						dateBoxInitial.Visible = timeBoxInitial.Visible = labelInitialSyncAt.Visible = true; 
						timeBoxIntervalCounter.Visible = comboBoxTimeUnit.Visible = labelSyncInterval.Visible = true;
						break;
					case MigrationTask.DifferentTargetStepType.Moving:
						dateBoxFinal.Visible = timeBoxFinal.Visible = labelFinalSyncAt.Visible = false;
						dateBoxInitial.Visible = timeBoxInitial.Visible = labelInitialSyncAt.Visible = false;

						timeBoxIntervalCounter.Visible = comboBoxTimeUnit.Visible = labelSyncInterval.Visible = false;
						break;
					case MigrationTask.DifferentTargetStepType.CompressMode:
						dateBoxFinal.Visible = timeBoxFinal.Visible = labelFinalSyncAt.Visible = true;
						dateBoxInitial.Visible = timeBoxInitial.Visible = labelInitialSyncAt.Visible = true;

						timeBoxIntervalCounter.Visible = comboBoxTimeUnit.Visible = labelSyncInterval.Visible = true;
						break;
				}
			}
		}

		/// <summary>
		/// A null value selects the first item and returns. A user-chosen SingleCold, Cutover or
		/// DifferentTargetCutover is checked against the activator's ColdMigrationEnabled flag.
		/// SingleCold and Cutover also require a PXE boot file under an install path read from the
		/// registry. A failed check shows a warning and resets the choice to index 0; UpdateUI then
		/// refreshes the layout and userAction is restored.
		/// </summary>
		void OnTypeScheduleChanged(object sender, EventArgs e)
		{
			if (comboBoxScheduleType.Value == null)
			{
				if (comboBoxScheduleType.Items.Count > 0)
				{
					comboBoxScheduleType.SelectedIndex = 0;
				}
				return;
			}

			if (userAction && (((MigrationTask.TaskScheduleType)comboBoxScheduleType.Value) == MigrationTask.TaskScheduleType.SingleCold))
			{
				// userAction is cleared before the reset below. If that reset raises ValueChanged
				// again, the nested call then skips this check.
				userAction = false;
				if (!((ValmezoActivator)InvApplication.ProductActivator).ColdMigrationEnabled)
				{
					InvMessageBox.ShowWarning(this, Translator.GetString("ColdMigrationLicenseError"));
					comboBoxScheduleType.SelectedIndex = 0;
				}
			}

			// Checked again because the warning branch above may have changed the selection.
			if (comboBoxScheduleType.Value == null)
			{
				if (comboBoxScheduleType.Items.Count > 0)
				{
					comboBoxScheduleType.SelectedIndex = 0;
				}
				return;
			}

			if (userAction && ((MigrationTask.TaskScheduleType)comboBoxScheduleType.Value) == MigrationTask.TaskScheduleType.Cutover || ((MigrationTask.TaskScheduleType)comboBoxScheduleType.Value) == MigrationTask.TaskScheduleType.DifferentTargetCutover)
			{
				userAction = false;
				if (!((ValmezoActivator)InvApplication.ProductActivator).ColdMigrationEnabled)
				{
					InvMessageBox.ShowWarning(this, Translator.GetString("ColdMigrationLicenseError"));
					comboBoxScheduleType.SelectedIndex = 0;
				}
			}

			if (((MigrationTask.TaskScheduleType)comboBoxScheduleType.Value) == MigrationTask.TaskScheduleType.SingleCold || ((MigrationTask.TaskScheduleType)comboBoxScheduleType.Value) == MigrationTask.TaskScheduleType.Cutover)
			{
				userAction = false;
				string pxePath = "Bin\\ISO\\PXE\\boot\\x86\\pxeboot.com";
				// Registry.GetValue gives the empty-string default when the value is missing and
				// null when the key is missing. IsNullOrEmpty below treats both as the boot file
				// being absent.
				string vconverterPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Zalvitec\vConverter\Setup", "InstallPath", string.Empty);
				if (string.IsNullOrEmpty(vconverterPath) || !File.Exists(Path.Combine(vconverterPath, pxePath)))
				{
					InvMessageBox.ShowLinkWarning(Program.mainForm, Translator.GetString("MW_PXEMissing"), "http://www.downloads.example/downloads/vconverter/vConverterpxewimv2.2.0_setup.exe", null);
					comboBoxScheduleType.SelectedIndex = 0;
				}
			}

			UpdateUI();
			userAction = true;
		}

		/// <summary>
		/// Returns false with no side effects when CheckTaskIntegrity fails. On success, computer
		/// targets get their banner refreshed, the control is deactivated, and SaveClicked is
		/// raised.
		/// </summary>
		public bool Save()
		{
			if (CheckTaskIntegrity())
			{
				if (task.TargetType == MigrationTask.TargetTypeCodes.Computer)
				{
					SetTargetServerBanner(task.TargetServer);
				}
				Active = false;
				if (SaveClicked != null)
				{
					SaveClicked(this, EventArgs.Empty);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Always returns true. The confirmation question is asked by OnCancelClicked, not here.
		/// </summary>
		public bool Cancel()
		{
			Active = false;
			if (CancelClicked != null)
			{
				CancelClicked(this, EventArgs.Empty);
			}
			return true;
		}

		/// <summary>
		/// Pulls the current edits with GetData, moves the final time to three seconds from now,
		/// lets the task recompute its recurrent start, and reloads the controls with SetData. It
		/// then saves without CheckTaskIntegrity. A click at 14:00:00 gives FinalDateTime 14:00:03.
		/// </summary>
		void OnCutoverNowClicked(object sender, EventArgs e)
		{
			const int cutoverDelay = 3;
			GetData();
			task.FinalDateTime = DateTime.Now.AddSeconds(cutoverDelay);
			task.ChangeRecurrentStartTime();
			SetData(task);
			Active = false;
			if (SaveClicked != null)
			{
				SaveClicked(this, EventArgs.Empty);
			}
			SelectComboBoxCurrentTaskProfile();
		}

		/// <summary>
		/// The toolbar events can fire while no task is loaded; a null task is ignored.
		/// </summary>
		void OnSaveClicked(object sender, EventArgs e)
		{
			if (task == null)
				return;
			Save();
			SelectComboBoxCurrentTaskProfile();
		}

		void OnCancelClicked(object sender, EventArgs e)
		{
			if (task == null)
				return;
			if(InvMessageBox.ShowQuestion(this, Translator.GetString("MQ_CancelTask")) == DialogResult.Yes)
				Cancel();
		}

		/// <summary>
		/// The task may raise StartDateTimeChanged on another thread. Invoke moves the call to the
		/// control's thread before any box is touched.
		/// </summary>
		void OnStartDateTimeChanged(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new EventHandler(OnStartDateTimeChanged), sender, e);
				return;
			}

			SetStartDateTime();
		}

		/// <summary>
		/// Kept in this class's own active field rather than the base state. If the task is
		/// TimeEditOnly and the control is being activated, the base is left inactive. Only the
		/// interval, final date and time, buttons and target server controls are enabled, so the
		/// initial start time stays locked. Otherwise every IActiveControl in panelButtons except
		/// Advanced follows the value, and Cutover Now is forced off.
		/// </summary>
		public override bool Active
		{
			get
			{
				return active;
			}
			set
			{
				if (value != active)
				{
					active = value;
					// Deactivation always reaches the base; activation reaches it only when the
					// task is not TimeEditOnly.
					if (!TimeEditOnly(task) || !active)
					{
						base.Active = active;
					}
					if (TimeEditOnly(task) && active)
					{
						timeBoxIntervalCounter.Active = active;
						comboBoxTimeUnit.Active = active;
						dateBoxFinal.Active = active;
						timeBoxFinal.Active = active;
						buttonCancel.Active = active;
						buttonSave.Active = active;
						buttonCutoverNow.Active = active;
						SetTargetServerControls(active);
					}
					else
					{
						buttonCutoverNow.Active = false;
						foreach (Control control in panelButtons.Controls)
						{
							if (control != buttonAdvanced && control != buttonCutoverNow)
							{
								IActiveControl activeControl = control as IActiveControl;
								if (activeControl != null)
								{
									activeControl.Active = active;
								}
							}
						}
					}
					UpdateUI();
				}
			}
		}

		/// <summary>
		/// Without a task, the initial time is now plus one hour, the interval is one hour, and the
		/// final time is initial plus interval plus two hours. At 10:00 that gives initial 11:00
		/// and final 14:00. With a task, non-Single types take its initial time, and recurrent
		/// tasks also take its interval and final time.
		/// </summary>
		void SetStartDateTime()
		{
			DateTime initial = DateTime.Now.AddHours(1d);
			TimeSpan interval = TimeSpan.FromHours(1d);
			
			DateTime finalSync = initial + interval + TimeSpan.FromHours(2d);

			if (task != null)
			{
				if (task.TaskType != MigrationTask.TaskScheduleType.Single)
					initial = task.InitialDateTime;
				if(task.RecurrentTask)
				{
					interval = task.SynchronizationInterval;
					finalSync = task.FinalDateTime;
				}
			}

			dateBoxInitial.Value = initial;
			timeBoxInitial.Value = initial;
			SetInterval(interval);
			dateBoxFinal.Value = finalSync;
			timeBoxFinal.Value = finalSync;
		}

	    /// <summary>
	    /// Shows the interval in the largest unit that divides it evenly: 90 minutes becomes 90
	    /// Minutes, 120 becomes 2 Hours, 25 hours becomes 25 Hours, and 2880 minutes becomes 2
	    /// Days. A zero or sub-minute interval matches no branch, so both boxes keep their previous
	    /// values. The casts assume TimeUnit's numeric values equal the combo box item order.
	    /// </summary>
	    void SetInterval(TimeSpan interval)
	    {
	        if ((int)interval.TotalMinutes % 60 != 0)
	        {
	            timeBoxIntervalCounter.Value = (int)interval.TotalMinutes;
	            comboBoxTimeUnit.SelectedIndex = (int)TimeUnit.Minutes;
	        }
	        else if ((int)interval.TotalHours % 24 != 0)
	        {
	            timeBoxIntervalCounter.Value = (int)interval.TotalHours;
	            comboBoxTimeUnit.SelectedIndex = (int)TimeUnit.Hours;
	        }
	        else if (interval.Days != 0)
	        {
	            timeBoxIntervalCounter.Value = interval.Days;
	            comboBoxTimeUnit.SelectedIndex = (int)TimeUnit.Days;
	        }
	    }

		/// <summary>
		/// Reverses SetInterval; a count of 2 with Hours gives 120 minutes. No selection (index -1)
		/// or any unknown index throws ArgumentOutOfRangeException.
		/// </summary>
		TimeSpan GetInterval()
		{
			TimeSpan interval;
			switch((TimeUnit)comboBoxTimeUnit.SelectedIndex)
			{
				case TimeUnit.Minutes:
					interval = TimeSpan.FromMinutes((int)timeBoxIntervalCounter.Value);
					break;
				case TimeUnit.Hours:
					interval = TimeSpan.FromHours((int)timeBoxIntervalCounter.Value);
					break;
				case TimeUnit.Days:
					interval = TimeSpan.FromDays((int)timeBoxIntervalCounter.Value);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			return interval;
		}

		/// <summary>
		/// userAction is cleared first so the combo changes below run no user checks. The handler
		/// is removed before it is added again so loading the same task twice does not subscribe it
		/// twice. SetStartDateTime reads the task field, not data.
		/// </summary>
		public override void SetData(MigrationTask data)
		{
            userAction = false;
			if (data == null)
				return;

			data.StartDateTimeChanged -= OnStartDateTimeChanged;
			List<Enum> excludedItems = new List<Enum>();
			if (data.SourceServer != null)
			{
				// && binds tighter than ||. Cutover, SingleCold and DifferentTargetCutover are
				// removed when the source is a computer that is not running, has no successful
				// recurrent run and is not SingleCold, or whenever the source is local.
				if (data.SourceServer as InvComputerPE != null && !data.RecurrentSucceed && data.Status != MigrationTaskStatus.Running && data.TaskType != MigrationTask.TaskScheduleType.SingleCold ||
					data.SourceServer != null && data.SourceServer.Local)
				{
					excludedItems.Add(MigrationTask.TaskScheduleType.Cutover);
					excludedItems.Add(MigrationTask.TaskScheduleType.SingleCold);
					excludedItems.Add(MigrationTask.TaskScheduleType.DifferentTargetCutover);
				}
			}
			ComboBoxManager.PopulateUltraComboEditor(comboBoxScheduleType, typeof(MigrationTask.TaskScheduleType), excludedItems);
			// An ESX source forces SingleCold and locks the selector.
			if (data.SourceServer != null && data.SourceServer.CurrentOs != null && data.SourceServer.CurrentOs.Version == SharedCore.Computer.OsVersion.Esx)
			{
				comboBoxScheduleType.Value = MigrationTask.TaskScheduleType.SingleCold;
				comboBoxScheduleType.Active = false;
			}
			else
			{
				comboBoxScheduleType.Value = data.TaskType;
			}

			comboBoxDifferentDestinationModeStep.Value = data.DifferentTargetStep;
			base.SetData(data);

            data.StartDateTimeChanged += OnStartDateTimeChanged;
			SetStartDateTime();

			UpdateUI();
			userAction = true;
		}

		/// <summary>
		/// Single tasks get their schedule reset. For every other type the final time, interval and
		/// step are written. The start time is written only when the control is active and the task
		/// is not TimeEditOnly.
		/// </summary>
		public override MigrationTask GetData()
		{
			task.TaskType = (MigrationTask.TaskScheduleType)comboBoxScheduleType.Value;
			if (task.TaskType == MigrationTask.TaskScheduleType.Single)
			{
				task.ResetSchedule();
			}
			else
			{
				DateTime finalDateTime = dateBoxFinal.DateTime;
				DateTime initialDateTime;
				// The day comes from the date box and the time of day from the time box, with
				// seconds and milliseconds cut off. For example, day D with 09:30:45.500 becomes D
				// 09:30:00.000.
				finalDateTime = finalDateTime.Date + ((DateTime) timeBoxFinal.Value).TimeOfDay;
				finalDateTime = finalDateTime.AddSeconds(-finalDateTime.Second);
				finalDateTime = finalDateTime.AddMilliseconds(-finalDateTime.Millisecond);

				initialDateTime = dateBoxInitial.DateTime;
				initialDateTime = initialDateTime.Date + ((DateTime)timeBoxInitial.Value).TimeOfDay;
				initialDateTime = initialDateTime.AddSeconds(-initialDateTime.Second);
				initialDateTime = initialDateTime.AddMilliseconds(-initialDateTime.Millisecond);

				task.FinalDateTime = finalDateTime;
				task.SynchronizationInterval = GetInterval();
			    task.DifferentTargetStep = (MigrationTask.DifferentTargetStepType) comboBoxDifferentDestinationModeStep.Value;
                //If timeEditOnly dont save time (or date) from the dateboxes and timeboxes
				if (!TimeEditOnly(task) && Active)
				{
					task.StartDateTime = initialDateTime;
				}
			}
			return base.GetData();
		}

		/// <summary>
		/// True for Cutover or Replication tasks whose recurrent run has succeeded. Active and
		/// GetData use this to keep the initial start time unchanged.
		/// </summary>
		public static bool TimeEditOnly(MigrationTask task)
		{
			return (task.TaskType == MigrationTask.TaskScheduleType.Cutover ||
				task.TaskType == MigrationTask.TaskScheduleType.Replication) && task.RecurrentSucceed;
		}

		/// <summary>
		/// Hides the step selector by default, then sets field visibility, label text and the
		/// Cutover Now button for the chosen type. DifferentTargetCutover hands field visibility to
		/// the step handler. Cutover and DifferentTargetCutover fill in a final time when the final
		/// date box still holds MaxDate.
		/// </summary>
		void UpdateUI()
		{
			userAction = false;
			if (comboBoxScheduleType.Value == null)
				return;

		    comboBoxDifferentDestinationModeStep.Visible = labelCurrentActivity.Visible = false;
			switch ((MigrationTask.TaskScheduleType) comboBoxScheduleType.Value)
			{
				case MigrationTask.TaskScheduleType.Single:
					labelInitialSyncAt.Visible = dateBoxInitial.Visible = timeBoxInitial.Visible = false;
					timeBoxIntervalCounter.Visible = comboBoxTimeUnit.Visible = labelSyncInterval.Visible = false;
					dateBoxFinal.Visible = timeBoxFinal.Visible = labelFinalSyncAt.Visible = false;
					buttonCutoverNow.Visible = false;
					break;
                case MigrationTask.TaskScheduleType.ContinuousProtection:
                case MigrationTask.TaskScheduleType.SingleCold:
                    labelInitialSyncAt.Text = Translator.GetString(GetType(), "labelRanAt");
					labelInitialSyncAt.Visible = dateBoxInitial.Visible = timeBoxInitial.Visible = true;
					timeBoxIntervalCounter.Visible = comboBoxTimeUnit.Visible = labelSyncInterval.Visible = false;
					dateBoxFinal.Visible = timeBoxFinal.Visible = labelFinalSyncAt.Visible = false;
					buttonCutoverNow.Visible = false;
					break;
                case MigrationTask.TaskScheduleType.DifferentTargetCutover:
                    comboBoxDifferentDestinationModeStep.Visible = labelCurrentActivity.Visible = true;
				    labelInitialSyncAt.Text = Translator.GetString(GetType(), "labelInitialSyncAt");
                    buttonCutoverNow.Visible = false;
                    OnDifferentDestinationModeStepChanged(this, null);
                    //If RECURRENT TASK don't have Ending Replication date (data final) ==> default data final value
                    if ((DateTime)dateBoxFinal.Value == dateBoxFinal.MaxDate)
                    {
                        // Default initial datetime value.
                        DateTime initialDateTime = dateBoxInitial.DateTime;
                        // The default final time is initial plus interval plus two hours. With
                        // initial 11:00 and an interval of one hour, final becomes 14:00.
                        initialDateTime = initialDateTime.Date + ((DateTime)timeBoxInitial.Value).TimeOfDay;
                        TimeSpan interval = GetInterval() + TimeSpan.FromHours(2d);
                        initialDateTime = initialDateTime + interval;

                        dateBoxFinal.Value = initialDateTime;
                        timeBoxFinal.Value = initialDateTime;
                    }
                    break;
				case MigrationTask.TaskScheduleType.Cutover:
			        labelInitialSyncAt.Text = Translator.GetString(GetType(), "labelInitialSyncAt");
                    labelInitialSyncAt.Visible = dateBoxInitial.Visible = timeBoxInitial.Visible = true;
					timeBoxIntervalCounter.Visible = comboBoxTimeUnit.Visible = labelSyncInterval.Visible = true;
					dateBoxFinal.Visible = timeBoxFinal.Visible = labelFinalSyncAt.Visible = true;
					buttonCutoverNow.Visible = true;
                    //If RECURRENT TASK don't have Ending Replication date (data final) ==> default data final value
                    if ((DateTime)dateBoxFinal.Value == dateBoxFinal.MaxDate)
                    {
                        // Default initial datetime value.
                        DateTime initialDateTime = dateBoxInitial.DateTime;
                        initialDateTime = initialDateTime.Date + ((DateTime)timeBoxInitial.Value).TimeOfDay;
                        TimeSpan interval = GetInterval() + TimeSpan.FromHours(2d);
                        initialDateTime = initialDateTime + interval;

                        dateBoxFinal.Value = initialDateTime;
                        timeBoxFinal.Value = initialDateTime;
					}
					break;

				case MigrationTask.TaskScheduleType.Replication:
					labelInitialSyncAt.Visible = dateBoxInitial.Visible = timeBoxInitial.Visible = true;
                    labelInitialSyncAt.Text = Translator.GetString(GetType(), "labelInitialSyncAt");
					timeBoxIntervalCounter.Visible = comboBoxTimeUnit.Visible = labelSyncInterval.Visible = true;
					dateBoxFinal.Visible = timeBoxFinal.Visible = labelFinalSyncAt.Visible = false;
					buttonCutoverNow.Visible = false;
					// Replication has no final sync, so MaxDate is stored. This is the marker the
					// Cutover branches check before filling in a default.
					dateBoxFinal.Value = dateBoxFinal.MaxDate;
                    timeBoxFinal.Value = new DateTime(0); 
					break;
			}
			comboBoxScheduleType.Translate();
			userAction = true;
		}

		/// <summary>
		/// Disposes the designer component container before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			this.buttonSave = new Dravelin.SharedGui.Forms.InvButton();
			this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
			this.labelFinalSyncAt = new Dravelin.SharedGui.Forms.InvLabel();
			this.comboBoxTimeUnit = new Dravelin.SharedGui.Forms.InvComboBox();
			this.labelSyncInterval = new Dravelin.SharedGui.Forms.InvLabel();
			this.timeBoxIntervalCounter = new Dravelin.SharedGui.Forms.InvTimeBox();
			this.dateBoxFinal = new Dravelin.SharedGui.Forms.InvDateBox();
			this.timeBoxFinal = new Dravelin.SharedGui.Forms.InvTimeBox();
			this.comboBoxScheduleType = new Dravelin.SharedGui.Forms.InvComboBox();
			this.dateBoxInitial = new Dravelin.SharedGui.Forms.InvDateBox();
			this.timeBoxInitial = new Dravelin.SharedGui.Forms.InvTimeBox();
			this.labelScheduleType = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelInitialSyncAt = new Dravelin.SharedGui.Forms.InvLabel();
			this.buttonCutoverNow = new Dravelin.SharedGui.Forms.InvButton();
			this.comboBoxDifferentDestinationModeStep = new Dravelin.SharedGui.Forms.InvComboBox();
			this.labelCurrentActivity = new Dravelin.SharedGui.Forms.InvLabel();
			this.panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxTimeUnit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateBoxFinal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxScheduleType)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateBoxInitial)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxDifferentDestinationModeStep)).BeginInit();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.labelCurrentActivity);
			this.panelButtons.Controls.Add(this.comboBoxDifferentDestinationModeStep);
			this.panelButtons.Controls.Add(this.buttonCutoverNow);
			this.panelButtons.Controls.Add(this.labelFinalSyncAt);
			this.panelButtons.Controls.Add(this.labelInitialSyncAt);
			this.panelButtons.Controls.Add(this.dateBoxFinal);
			this.panelButtons.Controls.Add(this.timeBoxFinal);
			this.panelButtons.Controls.Add(this.comboBoxTimeUnit);
			this.panelButtons.Controls.Add(this.labelSyncInterval);
			this.panelButtons.Controls.Add(this.labelScheduleType);
			this.panelButtons.Controls.Add(this.timeBoxIntervalCounter);
			this.panelButtons.Controls.Add(this.comboBoxScheduleType);
			this.panelButtons.Controls.Add(this.dateBoxInitial);
			this.panelButtons.Controls.Add(this.timeBoxInitial);
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonSave);
			this.panelButtons.Size = new System.Drawing.Size(737, 132);
			this.panelButtons.Controls.SetChildIndex(this.buttonAdvanced, 0);
			this.panelButtons.Controls.SetChildIndex(this.buttonSave, 0);
			this.panelButtons.Controls.SetChildIndex(this.buttonCancel, 0);
			this.panelButtons.Controls.SetChildIndex(this.timeBoxInitial, 0);
			this.panelButtons.Controls.SetChildIndex(this.dateBoxInitial, 0);
			this.panelButtons.Controls.SetChildIndex(this.comboBoxScheduleType, 0);
			this.panelButtons.Controls.SetChildIndex(this.timeBoxIntervalCounter, 0);
			this.panelButtons.Controls.SetChildIndex(this.labelScheduleType, 0);
			this.panelButtons.Controls.SetChildIndex(this.labelSyncInterval, 0);
			this.panelButtons.Controls.SetChildIndex(this.comboBoxTimeUnit, 0);
			this.panelButtons.Controls.SetChildIndex(this.timeBoxFinal, 0);
			this.panelButtons.Controls.SetChildIndex(this.dateBoxFinal, 0);
			this.panelButtons.Controls.SetChildIndex(this.labelInitialSyncAt, 0);
			this.panelButtons.Controls.SetChildIndex(this.labelFinalSyncAt, 0);
			this.panelButtons.Controls.SetChildIndex(this.buttonCutoverNow, 0);
			this.panelButtons.Controls.SetChildIndex(this.comboBoxDifferentDestinationModeStep, 0);
			this.panelButtons.Controls.SetChildIndex(this.labelCurrentActivity, 0);
			// 
			// buttonAdvanced
			// 
			this.buttonAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonAdvanced.Location = new System.Drawing.Point(10, 99);
			this.buttonAdvanced.TabIndex = 26;
			// 
			// buttonSave
			// 
			this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSave.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonSave.Location = new System.Drawing.Point(521, 99);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(100, 22);
			this.buttonSave.TabIndex = 28;
			this.buttonSave.Text = "buttonSave";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(627, 99);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 22);
			this.buttonCancel.TabIndex = 29;
			this.buttonCancel.Text = "buttonCancel";
			// 
			// labelFinalSyncAt
			// 
			this.labelFinalSyncAt.Location = new System.Drawing.Point(551, 0);
			this.labelFinalSyncAt.Name = "labelFinalSyncAt";
			this.labelFinalSyncAt.Size = new System.Drawing.Size(171, 14);
			this.labelFinalSyncAt.TabIndex = 23;
			this.labelFinalSyncAt.Text = "labelFinalSyncAt";
			// 
			// comboBoxTimeUnit
			// 
			this.comboBoxTimeUnit.Location = new System.Drawing.Point(462, 23);
			this.comboBoxTimeUnit.Name = "comboBoxTimeUnit";
			this.comboBoxTimeUnit.Size = new System.Drawing.Size(83, 21);
			this.comboBoxTimeUnit.TabIndex = 23;
			this.comboBoxTimeUnit.Text = "comboBoxTimeUnit";
			// 
			// labelSyncInterval
			// 
			this.labelSyncInterval.Location = new System.Drawing.Point(377, 0);
			this.labelSyncInterval.Name = "labelSyncInterval";
			this.labelSyncInterval.Size = new System.Drawing.Size(153, 14);
			this.labelSyncInterval.TabIndex = 22;
			this.labelSyncInterval.Text = "labelSyncInterval";
			// 
			// timeBoxIntervalCounter
			// 
			this.timeBoxIntervalCounter.DisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals;
			this.timeBoxIntervalCounter.EditAs = Infragistics.Win.UltraWinMaskedEdit.EditAsType.Integer;
			this.timeBoxIntervalCounter.InputMask = "nnn";
			this.timeBoxIntervalCounter.Location = new System.Drawing.Point(377, 23);
			this.timeBoxIntervalCounter.MaxValue = 999;
			this.timeBoxIntervalCounter.MinValue = 1;
			this.timeBoxIntervalCounter.Name = "timeBoxIntervalCounter";
			this.timeBoxIntervalCounter.Nullable = false;
			this.timeBoxIntervalCounter.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.timeBoxIntervalCounter.Size = new System.Drawing.Size(79, 20);
			this.timeBoxIntervalCounter.TabIndex = 22;
			this.timeBoxIntervalCounter.Text = "1";
			// 
			// dateBoxFinal
			// 
			this.dateBoxFinal.Location = new System.Drawing.Point(551, 23);
			this.dateBoxFinal.Name = "dateBoxFinal";
			this.dateBoxFinal.Size = new System.Drawing.Size(89, 21);
			this.dateBoxFinal.TabIndex = 24;
			// 
			// timeBoxFinal
			// 
			this.timeBoxFinal.Location = new System.Drawing.Point(646, 23);
			this.timeBoxFinal.Name = "timeBoxFinal";
			this.timeBoxFinal.Size = new System.Drawing.Size(81, 20);
			this.timeBoxFinal.TabIndex = 25;
			this.timeBoxFinal.Text = "timeBoxFinal";
			// 
			// comboBoxScheduleType
			// 
			this.comboBoxScheduleType.Location = new System.Drawing.Point(10, 23);
			this.comboBoxScheduleType.Name = "comboBoxScheduleType";
			this.comboBoxScheduleType.Size = new System.Drawing.Size(179, 21);
			this.comboBoxScheduleType.TabIndex = 19;
			this.comboBoxScheduleType.Text = "comboBoxScheduleType";
			// 
			// dateBoxInitial
			// 
			this.dateBoxInitial.Location = new System.Drawing.Point(195, 23);
			this.dateBoxInitial.Name = "dateBoxInitial";
			this.dateBoxInitial.Size = new System.Drawing.Size(89, 21);
			this.dateBoxInitial.TabIndex = 20;
			// 
			// timeBoxInitial
			// 
			this.timeBoxInitial.Location = new System.Drawing.Point(290, 23);
			this.timeBoxInitial.Name = "timeBoxInitial";
			this.timeBoxInitial.Size = new System.Drawing.Size(81, 20);
			this.timeBoxInitial.TabIndex = 21;
			this.timeBoxInitial.Text = "timeBoxInitial";
			// 
			// labelScheduleType
			// 
			this.labelScheduleType.Location = new System.Drawing.Point(10, 3);
			this.labelScheduleType.Name = "labelScheduleType";
			this.labelScheduleType.Size = new System.Drawing.Size(169, 14);
			this.labelScheduleType.TabIndex = 20;
			this.labelScheduleType.Text = "labelScheduleType";
			// 
			// labelInitialSyncAt
			// 
			this.labelInitialSyncAt.Location = new System.Drawing.Point(195, 0);
			this.labelInitialSyncAt.Name = "labelInitialSyncAt";
			this.labelInitialSyncAt.Size = new System.Drawing.Size(176, 14);
			this.labelInitialSyncAt.TabIndex = 21;
			this.labelInitialSyncAt.Text = "labelInitialSyncAt";
			// 
			// buttonCutoverNow
			// 
			this.buttonCutoverNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCutoverNow.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCutoverNow.Location = new System.Drawing.Point(386, 99);
			this.buttonCutoverNow.Name = "buttonCutoverNow";
			this.buttonCutoverNow.Size = new System.Drawing.Size(100, 22);
			this.buttonCutoverNow.TabIndex = 27;
			this.buttonCutoverNow.Text = "CutoverNow";
			// 
			// comboBoxDifferentDestinationModeStep
			// 
			this.comboBoxDifferentDestinationModeStep.Location = new System.Drawing.Point(10, 70);
			this.comboBoxDifferentDestinationModeStep.Name = "comboBoxDifferentDestinationModeStep";
			this.comboBoxDifferentDestinationModeStep.Size = new System.Drawing.Size(179, 21);
			this.comboBoxDifferentDestinationModeStep.TabIndex = 30;
			this.comboBoxDifferentDestinationModeStep.Text = "invComboBox1";
			// 
			// labelCurrentActivity
			// 
			this.labelCurrentActivity.Location = new System.Drawing.Point(10, 50);
			this.labelCurrentActivity.Name = "labelCurrentActivity";
			this.labelCurrentActivity.Size = new System.Drawing.Size(169, 14);
			this.labelCurrentActivity.TabIndex = 31;
			this.labelCurrentActivity.Text = "invLabel1";
			// 
			// BatchMigrationPropertiesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.MinimumSize = new System.Drawing.Size(737, 496);
			this.Name = "BatchMigrationPropertiesControl";
			this.Size = new System.Drawing.Size(737, 496);
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxTimeUnit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateBoxFinal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxScheduleType)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateBoxInitial)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxDifferentDestinationModeStep)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.ComponentModel.IContainer components = null;
		private InvButton buttonSave;
		private InvButton buttonCancel;
		private InvDateBox dateBoxFinal;
		private InvTimeBox timeBoxFinal;
		private InvComboBox comboBoxScheduleType;
		private InvTimeBox timeBoxInitial;
		private InvLabel labelInitialSyncAt;
		private InvLabel labelScheduleType;
		private InvComboBox comboBoxTimeUnit;
		private InvLabel labelSyncInterval;
		private InvTimeBox timeBoxIntervalCounter;
		private InvLabel labelFinalSyncAt;
		private InvDateBox dateBoxInitial;
		private InvButton buttonCutoverNow;
		/// <summary>
		/// Backing state for the Active override, separate from the base control's state; it starts
		/// true.
		/// </summary>
		private bool active = true;
		private InvComboBox comboBoxDifferentDestinationModeStep;
		private InvLabel labelCurrentActivity;
	}
}

/*
 * Shows a modal monitor for a migration task: a progress grid on top, a button bar, and one bottom
 * panel that holds either an error log or a remote-control timeout countdown. ShowMonitor
 * subscribes to the task's status and progress events, fills the view, runs the dialog and
 * unsubscribes afterwards. Events that may arrive on other threads are posted to the UI thread
 * before they touch controls. The bottom panel is shown or hidden by growing or shrinking the
 * form's client height, and panelVisible and isLogMode record which panel is active and whether it
 * is expanded.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation;
using BootConfigurator = Dravelin.SharedCore.Tools.Implementation.BootConfigurator;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized.Tips;
using Infragistics.Win;
using Timer = Dravelin.SharedCore.Utils.Timer;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration
{
  internal partial class MigrationMonitorForm : InvForm
  {
    /// <summary>
    /// True while the active bottom panel is expanded into the client area. Both the log toggle and
    /// the timeout toggle share this flag, so switching modes must collapse the old panel first.
    /// </summary>
    private bool panelVisible = true;
    /// <summary>
    /// True while the log panel is the active one. False while the timeout countdown is shown,
    /// which is also when OnUpdateTimeout is attached to the timer.
    /// </summary>
    private bool isLogMode = true;
    /// <summary>
    /// Gap between the grid's bottom edge and panelProgress's bottom edge, kept whenever the grid
    /// resizes.
    /// </summary>
    private int gridPaddingBottom;
    private MigrationTaskManager taskManager;

    private MigrationMonitorForm()
    {
      InitializeComponent();
    }

    public MigrationMonitorForm(MigrationTaskManager taskManager)
      : this()
    {
      this.taskManager = taskManager;
    }

    #region Form Initialization

    protected override void InitChildControls()
    {
      // The handler is attached and the gap is measured before Initialize runs, so any resize that
      // Initialize causes already keeps the designer gap. With the designer sizes the gap is 114 -
      // (10 + 100) = 4.
      migrationMonitorGridControl.SizeChanged += new EventHandler(OnMonitorGridHeightChanged);

      gridPaddingBottom = panelProgress.Height - migrationMonitorGridControl.Bottom;

      migrationMonitorGridControl.Initialize();

      labelRCCTimeout.Appearance.TextVAlign = VAlign.Middle;

      // Both panels dock under the button bar and only one is visible at a time. Whether that
      // panel can be seen depends only on the form's height.
      panelLog.Dock = DockStyle.Top;
      panelRCCTimeout.Dock = DockStyle.Top;

      buttonMore.Visible = false;

      // Starts collapsed. With panelVisible true, this call removes panelLog's 110 pixels, taking
      // the designer height from 262 down to 152, and sets panelVisible to false.
      OnLogClicked(buttonLog, EventArgs.Empty);
    }

    protected override void InitEventHandlers()
    {
      buttonLog.Click += new EventHandler(OnLogClicked);
      buttonMore.Click += new EventHandler(OnButtonMoreClick);
      buttonPause.Click += new EventHandler(OnButtonPauseClick);
    }

    public override void Translate()
    {
      Text = Translator.GetString(GetType(), "Title");

      // The captions and tooltips follow panelVisible, so they offer Show while the panel is
      // collapsed and Hide while it is expanded.
      buttonLog.Text = Translator.GetString(GetType(), "buttonLog_" + (!panelVisible ? "Show" : "Hide"));
      buttonMore.Text = Translator.GetString(GetType(), "buttonMore_" + (!panelVisible ? "Show" : "Hide"));
      buttonClose.Text = GuiCommonStrings.GetButtonName("Close");
      buttonPause.Text = GuiCommonStrings.GetButtonName("Pause");

      labelRCCTimeout.Text = Translator.GetString(GetType(), "LabelRCCTimeout_Text");

      ToolTipManager.SetToolTip(buttonLog, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "buttonLog_" + (!panelVisible ? "Show" : "Hide"))));
      ToolTipManager.SetToolTip(buttonMore, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "buttonMore_" + (!panelVisible ? "Show" : "Hide"))));
      ToolTipManager.SetToolTip(buttonClose, new InvToolTipInfo(GuiCommonStrings.GetButtonToolTip("Close")));
    }

    #endregion

    private void OnMonitorGridHeightChanged(object sender, EventArgs e)
    {
      // Example: the grid grows from 100 to 130 high, so its Bottom moves to 140 and delta = 140 +
      // 4 - 114 = 30. The panel and the form then each grow by 30. A shrinking grid gives a
      // negative delta.
      int migrationMonitorGridControlBottomDelta = migrationMonitorGridControl.Bottom + gridPaddingBottom - panelProgress.Height;

      panelProgress.Height += migrationMonitorGridControlBottomDelta;
      ClientSize = new Size(ClientSize.Width, ClientSize.Height + migrationMonitorGridControlBottomDelta);
    }

    /// <summary>
    /// Changes only the form height. When collapsed, the panel stays visible but is cut off below
    /// the client area.
    /// </summary>
    private void OnLogClicked(object sender, EventArgs e)
    {
      if (panelVisible)
      {
        ClientSize = new Size(ClientSize.Width, ClientSize.Height - panelLog.Height);
        buttonLog.Text = Translator.GetString(GetType(), "buttonLog_Show");
      }
      else
      {
        ClientSize = new Size(ClientSize.Width, ClientSize.Height + panelLog.Height);
        buttonLog.Text = Translator.GetString(GetType(), "buttonLog_Hide");
      }
      panelVisible = !panelVisible;
    }

    /// <summary>
    /// Works like OnLogClicked, but for the timeout panel, and it shares the same panelVisible
    /// flag.
    /// </summary>
    private void OnButtonMoreClick(object sender, EventArgs e)
    {
      if (panelVisible)
      {
        ClientSize = new Size(ClientSize.Width, ClientSize.Height - panelRCCTimeout.Height);
        buttonMore.Text = Translator.GetString(GetType(), "buttonMore_Show");
      }
      else
      {
        ClientSize = new Size(ClientSize.Width, ClientSize.Height + panelRCCTimeout.Height);
        buttonMore.Text = Translator.GetString(GetType(), "buttonMore_Hide");
      }
      panelVisible = !panelVisible;
    }

    private bool isPaused = false;
    /// <summary>
    /// Pauses or resumes the task manager's timer. The caption names the action the next click will
    /// take.
    /// </summary>
    private void OnButtonPauseClick(object sender, EventArgs e)
    {
      if (isPaused)
      {
        buttonPause.Text = GuiCommonStrings.GetButtonName("Pause");
        taskManager.Timer.Resume();
      }
      else
      {
        buttonPause.Text = GuiCommonStrings.GetButtonName("Resume");
        taskManager.Timer.Pause();
      }

      isPaused = !isPaused;
    }

    private delegate void StatusChanged();
    /// <summary>
    /// Always posts PopulateLog to the UI thread, because the status event may be raised on another
    /// thread. Errors from posting are logged and do not reach the code that raised the event.
    /// </summary>
    private void OnTaskStatusChanged(object sender, EventArgs e)
    {
      try
      {
        BeginInvoke(new StatusChanged(PopulateLog));
      }
      catch (Exception ex)
      {
        Log.Error("OnTaskStatuschanged", ex);
      }
    }

    private void OnMigrationProgressChanged(object sender, MigrationProgressChangedEventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new ProgressStatusChanged(PopulateRCCTimeout), e.ChangedItem);
      }
      else
      {
        PopulateRCCTimeout(e.ChangedItem);
      }
    }

    protected override void OnShown(EventArgs e)
    {
      TipForm.ShowTip("MigrationMonitor");
    }

    private delegate void ProgressStatusChanged(MigrationProgressItem progressItem);
    /// <summary>
    /// Switches to the timeout view while the remote-control item is running, and back to the log
    /// view otherwise, which includes a null item. The isLogMode checks mean this method attaches
    /// OnUpdateTimeout at most once and detaches it only after attaching it.
    /// </summary>
    private void PopulateRCCTimeout(MigrationProgressItem progressItem)
    {
      if (progressItem != null
        && progressItem.State.Equals(BootConfigurator.BootConfiguratorToolState.RemoteControl)
        && progressItem.Status.Equals(MigrationProgressItemStatus.Running)
        )
      {
        if (isLogMode)
        {
          taskManager.Timer.TimeOutCountdown += new Timer.TimeOutCountdownDelegate(OnUpdateTimeout);
          SetRCCTimeoutMode();
        }
      }
      else if (!isLogMode)
      {
        taskManager.Timer.TimeOutCountdown -= new Timer.TimeOutCountdownDelegate(OnUpdateTimeout);
        SetLogViewerMode();
      }
    }

    private void UpdateTimeout(TimeSpan timeSpan)
    {
      string timeOutString;

      // Spans of 10000 days or more are shown as infinite and disable pausing. Shorter spans are
      // truncated to whole minutes and seconds: 150.7 s gives TotalMinutes 2.5117, so minutes is 2
      // and seconds is 0.5117 * 60, truncated to 30.
      if (TimeSpan.FromDays(10000).CompareTo(timeSpan) > 0)
      {
        int minutes = (int)timeSpan.TotalMinutes;
        int seconds = (int)((timeSpan.TotalMinutes - minutes) * 60);

        timeOutString = Translator.GetString(GetType(), "LabelRCCTimeout_Values")
          .Replace("{min}", minutes.ToString())
          .Replace("{sec}", seconds.ToString());


        if (!buttonPause.Enabled)
        {
          buttonPause.Enabled = true;
        }
      }
      else
      {
        timeOutString = Translator.GetString(GetType(), "LabelRCCTimeout_Infinite");

        if (buttonPause.Enabled)
        {
          buttonPause.Enabled = false;
        }
      }

      labelRCCTimeout.Text =
      Translator.GetString(GetType(), "LabelRCCTimeout_Text") + timeOutString;
    }

    private void OnUpdateTimeout(TimeSpan timeSpan)
    {
      // Countdown callbacks may arrive off the UI thread, so they are posted before the label and
      // the button are updated.
      if (InvokeRequired)
      {
        BeginInvoke(new Timer.TimeOutCountdownDelegate(UpdateTimeout), timeSpan);
      }
      else
      {
        UpdateTimeout(timeSpan);
      }
    }

    private void PopulateLog()
    {
      // Fills the log when the task has failed, or when a scheduled recurrent task is on a
      // non-final step and has log entries. Otherwise the log button is hidden. Each entry becomes
      // a line "[yyyy.MM.dd HH:mm:ss] message", followed by a "<inner message>" line when the
      // exception has an inner exception.
      if ((taskManager.Task.IsFinished && taskManager.Task.Status == MigrationTaskStatus.Failed)
        || (taskManager.Task.RecurrentTask && taskManager.Task.Schedule && !taskManager.Task.RecurrentFinalStep && taskManager.MigrationLog.ItemsCount > 0))
      {
        var sb = new StringBuilder();
        var logEnumerator = taskManager.MigrationLog.ItemsEnumerator;
        while (logEnumerator.MoveNext())
        {
          var logItem = logEnumerator.Current;
          var ex = logItem.Exception;

          sb.AppendFormat("[{0}]", logItem.Time.ToString("yyyy.MM.dd HH:mm:ss"));
          sb.AppendFormat(" {0}", ex.Message);

          if (ex.InnerException != null)
          {
            sb.Append(Environment.NewLine);
            sb.AppendFormat("<{0}>", ex.InnerException.Message);
          }
          sb.Append(Environment.NewLine);
        }
        textLog.Text = sb.ToString();

        // Showing entries forces log mode, which collapses the timeout panel if it was expanded.
        SetLogViewerMode();
        buttonLog.Visible = true;
      }
      else
      {
        buttonLog.Visible = false;
      }

      // The total time is shown only for a task that finished successfully. Zero hours and zero
      // minutes are left out, but seconds always appear, so a run of 0:05:03 shows only the
      // minutes and seconds parts.
      if (taskManager.Task.IsFinished && taskManager.Task.Status == MigrationTaskStatus.Succeeded &&  taskManager.Task.MigrationTime > TimeSpan.MinValue)
      {
        int hrs = taskManager.Task.MigrationTime.Hours;
        int min = taskManager.Task.MigrationTime.Minutes;
        int sec = taskManager.Task.MigrationTime.Seconds;

        labelTotalTime.Text = Translator.GetString("Total_time") + " : " + (hrs > 0 ? hrs + Translator.GetString("Hours") + " " : string.Empty) + (min > 0 ? min + Translator.GetString("Minutes") + " " : string.Empty) + sec + Translator.GetString("Seconds");
        labelTotalTime.Visible = true;
      } else
      {
        labelTotalTime.Visible = false;
      }
    }

    public DialogResult ShowMonitor()
    {
      // Handlers are attached before the first fill, so any status change after that point
      // triggers another PopulateLog.
      taskManager.Task.StatusChanged += new EventHandler(OnTaskStatusChanged);
      taskManager.MigrationProgress.ProgressChanged += new MigrationProgressChangedEventHandler(OnMigrationProgressChanged);

      PopulateLog();
      migrationMonitorGridControl.StartChecking(taskManager);
      PopulateRCCTimeout(taskManager.MigrationProgress[BootConfigurator.BootConfiguratorToolState.RemoteControl]);

      // Blocks until the form closes. The Close button returns Cancel.
      ShowDialog();

      // Refreshes the view from the current remote-control item. The countdown handler is then
      // removed in case it is still attached, grid checking stops, and the event handlers are
      // detached.
      PopulateRCCTimeout(taskManager.MigrationProgress[BootConfigurator.BootConfiguratorToolState.RemoteControl]);
      taskManager.Timer.TimeOutCountdown -= new Timer.TimeOutCountdownDelegate(OnUpdateTimeout);
      migrationMonitorGridControl.StopChecking(taskManager);

      taskManager.Task.StatusChanged -= new EventHandler(OnTaskStatusChanged);
      taskManager.MigrationProgress.ProgressChanged -= new MigrationProgressChangedEventHandler(OnMigrationProgressChanged);

      return DialogResult;
    }

    private void SetLogViewerMode()
    {
      // Leaving timeout mode collapses the timeout panel through OnButtonMoreClick. Afterwards
      // panelVisible is false, so the log panel appears collapsed.
      if (!isLogMode)
      {
        if (panelVisible)
        {
          OnButtonMoreClick(buttonMore, EventArgs.Empty);
        }
        isLogMode = true;

        panelLog.Visible = true;
        panelRCCTimeout.Visible = false;

        buttonMore.Visible = false;
      }
    }

    private void SetRCCTimeoutMode()
    {
      // Entering timeout mode collapses the log panel first. The timeout panel then stays
      // collapsed until buttonMore expands it.
      if (isLogMode)
      {
        if (panelVisible)
        {
          OnLogClicked(buttonLog, EventArgs.Empty);
        }
        isLogMode = false;

        panelLog.Visible = false;
        panelRCCTimeout.Visible = true;

        buttonLog.Visible = false;
        buttonMore.Visible = true;
      }
    }

  }
}

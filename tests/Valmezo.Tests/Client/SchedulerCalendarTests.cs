/*
 * Puts a freshly constructed MigrationManager in MigrationManager's private static current field
 * by reflection, gives it two scheduled replication tasks an hour apart, and opens SchedulerForm
 * as a dialog with three Ui.Play steps queued. The first step reads the day view's lines and
 * double-clicks the second, the second moves that appointment's start and confirms, and the third
 * closes the calendar. The test then checks both tasks in memory and the start time in two save
 * files read back with BinaryFormatter. The finally block removes the tasks and puts the earlier
 * manager back.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Gui.Main.Scheduler;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Valmezo.Tests.Gui;
using Xunit;

namespace Valmezo.Tests.Client
{
	/// <summary>
	/// The scheduler calendar of the client: SchedulerForm shows the scheduled batch tasks that MigrationManager
	/// holds, and its AppointmentForm moves a task's start, which MigrationManager saves.
	/// </summary>
	[Collection("Gui")]
	public class SchedulerCalendarTests
	{
		[Fact]
		public void TheCalendarShowsTwoScheduledTasksAndTheAppointmentFormMovesOnesStartWhichIsSaved()
		{
			Ui.Run(() =>
			{
				// The calendar reads MigrationManager.Current: a manager of its own (the client as started afresh)
				// stands there during the test, so that other tests' tasks stay out.
				FieldInfo current = typeof(MigrationManager).GetField("current", BindingFlags.NonPublic | BindingFlags.Static);
				object before = current.GetValue(null);
				// The true argument lets Activator reach a non-public constructor.
				MigrationManager manager = (MigrationManager)Activator.CreateInstance(typeof(MigrationManager), true);
				current.SetValue(null, manager);
				// With today as day D, tomorrow is D+1 00:00, the tasks start at D+1 09:00 and
				// 10:00 (9 + i), and moved is D+2 15:30.
				DateTime tomorrow = DateTime.Today.AddDays(1);
				DateTime moved = tomorrow.AddDays(1).AddHours(15).AddMinutes(30);
				MigrationTaskManager[] tasks = new[] { "127.0.0.1", "localhost" }.Select((source, i) =>
				{
					// Each source computer gets one disk with a C: partition to migrate that holds
					// the OS, and the day view lines are expected to read "<source> (C:)".
					PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList() };
					disk.LogicalDisks.Add(new LogicalDisk("C:") { Migrate = true, ContainsOs = true });
					InvComputer computer = new InvComputer(source) { PhysicalDisks = new PhysicalDisksList() };
					computer.PhysicalDisks.Add(disk);
					MigrationTask task = new MigrationTask(MigrationMode.Batch) { SourceServer = computer };
					task.TaskType = MigrationTask.TaskScheduleType.Replication;
					task.StartDateTime = tomorrow.AddHours(9 + i);
					// AddTask's result is kept for the asserts and for removing the task in the
					// finally block.
					return manager.AddTask(task, true);
				}).ToArray();
				try
				{
					string[] shown = null;
					Ui.Play(
						() =>
						{
							Form calendar = Ui.Find("SchedulerForm");
							ListBox dayView = calendar != null ? Ui.Child<InvDayView>(calendar, "dayView") : null;
							// False until the calendar is open and its day view has lines.
							if (dayView == null || dayView.Items.Count == 0)
								return false;
							shown = dayView.Items.Cast<string>().ToArray();
							// With fewer than two lines the calendar is closed instead, so the
							// dialog ends and the length assert fails rather than the test
							// waiting.
							if (shown.Length < 2)
								return Ui.Click(Ui.Child<Button>(calendar, "buttonClose"));
							// the user double-clicks the second task's line
							System.Drawing.Rectangle line = dayView.GetItemRectangle(1);
							// Two clicks of the left button, 5 pixels inside the second line's
							// left edge and halfway down its height.
							MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 2, line.X + 5, line.Y + line.Height / 2, 0);
							MethodInfo doubleClick = typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
							// Posted with BeginInvoke, so the step returns before the double-click
							// handler runs and opens the appointment form.
							dayView.BeginInvoke((Action)(() => doubleClick.Invoke(dayView, new object[] { click })));
							return true;
						},
						() =>
						{
							Form appointment = Ui.Find("AppointmentForm");
							// Waits until the form shows tomorrow's date, which is when the task's
							// start has been loaded.
							if (appointment == null || Ui.Child<InvDateBox>(appointment, "dateStart").DateTime.Date != tomorrow)
								return false;
							// The date box takes the date only and the time box the full value;
							// together they give D+2 15:30.
							Ui.Child<InvDateBox>(appointment, "dateStart").Value = moved.Date;
							Ui.Child<InvTimeBox>(appointment, "timeStart").Value = moved;
							return Ui.Click(Ui.Child<Button>(appointment, "buttonOK"));
						},
						() => Ui.Find("AppointmentForm") == null && Ui.Click(Ui.Child<Button>(Ui.Find("SchedulerForm"), "buttonClose")));

					// the calendar as its code expects to be opened: a dialog (its Close button is its cancel button)
					using (SchedulerForm form = new SchedulerForm())
					{
						form.Initialize();
						form.ShowDialog();
					}

					Assert.Equal(2, shown.Length);
					Assert.Contains(tasks[0].Task.SourceServer.Name + " (C:)", shown[0]);
					Assert.Contains(tasks[1].Task.SourceServer.Name + " (C:)", shown[1]);
					// Only the double-clicked task moved; the first keeps 09:00.
					Assert.Equal(moved, tasks[1].Task.StartDateTime);
					Assert.Equal(tomorrow.AddHours(9), tasks[0].Task.StartDateTime);
					string saves = Path.Combine(InvApplication.LocalApplicationDataPath, "Saves");
					// start.hmb holds a Hashtable of task Id to start time; the task's own save
					// file holds an object array whose first element is the task.
					using (FileStream stream = File.OpenRead(Path.Combine(saves, "start.hmb")))
						Assert.Equal(moved, ((Hashtable)new BinaryFormatter().Deserialize(stream))[tasks[1].Task.Id]);
					using (FileStream stream = File.OpenRead(Path.Combine(saves, tasks[1].SaveFileName)))
						Assert.Equal(moved, ((MigrationTask)((object[])new BinaryFormatter().Deserialize(stream))[0]).StartDateTime);
				}
				finally
				{
					foreach (MigrationTaskManager taskManager in tasks)
						manager.RemoveTask(taskManager);
					// Restores the manager that stood there before, after the tasks have left the
					// test's own manager.
					current.SetValue(null, before);
				}
			});
		}
	}
}

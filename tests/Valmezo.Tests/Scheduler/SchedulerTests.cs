using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Microsoft.CSharp;
using Xunit;

namespace Valmezo.Tests.Scheduler
{
	/// <summary>
	/// Runs vcscheduler.exe as a program, from a folder of its own, on the Saves folder of the tests' data folder,
	/// where the client's MigrationManager saves the tasks. A probe program in place of vcclient.exe records the
	/// command line that the scheduler starts it with.
	/// </summary>
	public class SchedulerTests : IDisposable
	{
		private readonly string root = Path.Combine(Path.GetTempPath(), "vcscheduler-" + Guid.NewGuid().ToString("N"));

		private string ProgramFolder { get { return Path.Combine(root, "bin"); } }
		private string ProbeOutput { get { return Path.Combine(ProgramFolder, "client-args.txt"); } }
		/// <summary>A data folder of the test's own, for start tables that the client would not write.</summary>
		private string OwnDataFolder { get { return Path.Combine(root, "data"); } }

		public SchedulerTests()
		{
			Directory.CreateDirectory(ProgramFolder);
			string here = AppDomain.CurrentDomain.BaseDirectory;
			foreach (string name in new[] { "vcscheduler.exe", "SharedCore.dll", "log4net.dll" })
				File.Copy(Path.Combine(here, name), Path.Combine(ProgramFolder, name));

			CompilerParameters parameters = new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(ProgramFolder, "vcclient.exe") };
			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
				"class Probe { static void Main(string[] a) { System.IO.File.WriteAllText(@\"" + ProbeOutput + "\", string.Join(\" \", a)); } }");
			Assert.Empty(results.Errors);
		}

		public void Dispose()
		{
			Directory.Delete(root, true);
		}

		/// <summary>The Saves folder of the programs whose local application data is <paramref name="dataFolder"/>.</summary>
		private static string SaveFolder(string dataFolder)
		{
			return Path.Combine(dataFolder, "Zalvitec", "vConverter", "Saves");
		}

		/// <summary>Runs the scheduler until the probe reports or the time is up; returns the probe's command line, or null.</summary>
		private string RunScheduler(string dataFolder, TimeSpan time)
		{
			bool mono = Type.GetType("Mono.Runtime") != null;
			string exe = Path.Combine(ProgramFolder, "vcscheduler.exe");
			ProcessStartInfo info = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : "") { UseShellExecute = false };
			info.EnvironmentVariables["XDG_DATA_HOME"] = dataFolder;
			info.EnvironmentVariables["LOCALAPPDATA"] = dataFolder;

			using (Process scheduler = Process.Start(info))
			{
				Stopwatch watch = Stopwatch.StartNew();
				while (watch.Elapsed < time && !File.Exists(ProbeOutput) && !scheduler.HasExited)
					Thread.Sleep(100);
				Thread.Sleep(300);
				if (!scheduler.HasExited)
					scheduler.Kill();
			}
			return File.Exists(ProbeOutput) ? File.ReadAllText(ProbeOutput) : null;
		}

		[Fact]
		public void ThreeTasksScheduledThroughTheClientAreLoadedBackUnderTheirOwnNumbersAndTheDueOneStartsTheClientInBatchMode()
		{
			// The client's saving as the batch tool does it: New task adds a batch task in edit mode, Save sets its
			// schedule type and start (BatchMigrationPropertiesControl.GetData), leaves edit mode and saves it.
			// A manager of its own (the client as started afresh) keeps other tests' tasks out.
			MigrationManager manager = (MigrationManager)Activator.CreateInstance(typeof(MigrationManager), true);
			DateTime now = DateTime.Now;
			MigrationTaskManager[] saved = new[] { now.AddHours(2), now.AddSeconds(20), now.AddDays(1) }.Select(start =>
			{
				MigrationTaskManager taskManager = manager.AddTask(new MigrationTask(MigrationMode.Batch), false);
				taskManager.Task.TaskType = MigrationTask.TaskScheduleType.Replication;
				taskManager.Task.StartDateTime = start;
				manager.ExitFromEditMode(taskManager);
				manager.SaveTask(taskManager);
				return taskManager;
			}).ToArray();
			try
			{
				// the client started again (its main window loads the tasks), which saves the first task again
				MigrationManager restarted = (MigrationManager)Activator.CreateInstance(typeof(MigrationManager), true);
				InvApplication.ProductActivator = new ValmezoActivator();
				try
				{
					restarted.LoadTasks();
				}
				finally
				{
					InvApplication.ProductActivator = null;
				}
				Assert.Equal(new[] { 1, 2, 3 }, saved.Select(taskManager => taskManager.Task.Id));
				Assert.Equal(new[] { 1, 2, 3 }, restarted.BatchTaskManagers.Select(taskManager => taskManager.Task.Id));
				restarted.SaveTask(restarted.BatchTaskManagers[0]);

				Hashtable startTable;
				using (FileStream stream = File.OpenRead(Path.Combine(SaveFolder(TestApplication.Root), "start.hmb")))
					startTable = (Hashtable)new BinaryFormatter().Deserialize(stream);
				Assert.Equal(3, startTable.Count);
				Assert.All(saved, taskManager => Assert.Equal(taskManager.Task.StartDateTime, startTable[taskManager.Task.Id]));

				string commandLine = RunScheduler(TestApplication.Root, TimeSpan.FromSeconds(15));

				Assert.NotNull(commandLine);
				Assert.Matches(@"^/batch \d{12}$", commandLine);
				DateTime window = DateTime.ParseExact(commandLine.Substring(7), "yyyyMMddHHmm", null);
				Assert.InRange(window, saved[1].Task.StartDateTime.AddMinutes(-2), saved[1].Task.StartDateTime);
			}
			finally
			{
				foreach (MigrationTaskManager taskManager in saved)
					manager.RemoveTask(taskManager);
			}
		}

		[Fact]
		public void TaskOutsideWindowOrWithoutSaveFileDoesNotStartClient()
		{
			string saves = Directory.CreateDirectory(SaveFolder(OwnDataFolder)).FullName;
			DateTime now = DateTime.Now;
			using (FileStream stream = File.Create(Path.Combine(saves, "start.hmb")))
				new BinaryFormatter().Serialize(stream, new Hashtable { { 1, now.AddMinutes(10) }, { 2, now.AddSeconds(5) } });
			File.WriteAllText(Path.Combine(saves, "00000001b.hmb"), "task");

			Assert.Null(RunScheduler(OwnDataFolder, TimeSpan.FromSeconds(4)));
			Assert.False(File.Exists(Path.Combine(ProgramFolder, "vcscheduler.log")));
		}

		[Fact]
		public void StartTableThatIsNotSerializedIsIgnored()
		{
			string saves = Directory.CreateDirectory(SaveFolder(OwnDataFolder)).FullName;
			File.WriteAllText(Path.Combine(saves, "start.hmb"), "not a table");
			File.WriteAllText(Path.Combine(saves, "00000001b.hmb"), "task");

			Assert.Null(RunScheduler(OwnDataFolder, TimeSpan.FromSeconds(4)));
			Assert.False(File.Exists(Path.Combine(ProgramFolder, "vcscheduler.log")));
		}
	}
}

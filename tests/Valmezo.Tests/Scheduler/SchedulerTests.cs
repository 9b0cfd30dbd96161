using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Microsoft.CSharp;
using Xunit;

namespace Valmezo.Tests.Scheduler
{
	/// <summary>
	/// Runs vcscheduler.exe as a program, from a folder of its own, on a Saves folder of the test's.
	/// A probe program in place of vcclient.exe records the command line that the scheduler starts it with.
	/// </summary>
	public class SchedulerTests : IDisposable
	{
		private readonly string root = Path.Combine(Path.GetTempPath(), "vcscheduler-" + Guid.NewGuid().ToString("N"));

		private string ProgramFolder { get { return Path.Combine(root, "bin"); } }
		private string DataFolder { get { return Path.Combine(root, "data"); } }
		private string SaveFolder { get { return Path.Combine(DataFolder, "Zalvitec\\vConverter\\Saves"); } }
		private string ProbeOutput { get { return Path.Combine(ProgramFolder, "client-args.txt"); } }

		public SchedulerTests()
		{
			Directory.CreateDirectory(ProgramFolder);
			Directory.CreateDirectory(SaveFolder);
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

		private void SaveStartTable(Hashtable table)
		{
			using (FileStream stream = File.Create(Path.Combine(SaveFolder, "start.hmb")))
				new BinaryFormatter().Serialize(stream, table);
		}

		private void SaveTask(int index)
		{
			File.WriteAllText(Path.Combine(SaveFolder, string.Format("{0:00000000}b.hmb", index)), "task");
		}

		/// <summary>Runs the scheduler until the probe reports or the time is up; returns the probe's command line, or null.</summary>
		private string RunScheduler(TimeSpan time)
		{
			bool mono = Type.GetType("Mono.Runtime") != null;
			string exe = Path.Combine(ProgramFolder, "vcscheduler.exe");
			ProcessStartInfo info = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : "") { UseShellExecute = false };
			info.EnvironmentVariables["XDG_DATA_HOME"] = DataFolder;
			info.EnvironmentVariables["LOCALAPPDATA"] = DataFolder;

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
		public void DueTaskWithSaveFileStartsClientInBatchMode()
		{
			DateTime start = DateTime.Now;
			SaveStartTable(new Hashtable { { 3, start.AddSeconds(5) } });
			SaveTask(3);

			string commandLine = RunScheduler(TimeSpan.FromSeconds(30));

			Assert.NotNull(commandLine);
			Assert.Matches(@"^/batch \d{12}$", commandLine);
			DateTime window = DateTime.ParseExact(commandLine.Substring(7), "yyyyMMddHHmm", null);
			Assert.InRange(window, start.AddMinutes(-1), start.AddMinutes(1));
		}

		[Fact]
		public void TaskOutsideWindowOrWithoutSaveFileDoesNotStartClient()
		{
			DateTime now = DateTime.Now;
			SaveStartTable(new Hashtable { { 1, now.AddMinutes(10) }, { 2, now.AddSeconds(5) } });
			SaveTask(1);

			Assert.Null(RunScheduler(TimeSpan.FromSeconds(4)));
			Assert.False(File.Exists(Path.Combine(ProgramFolder, "vcscheduler.log")));
		}

		[Fact]
		public void StartTableThatIsNotSerializedIsIgnored()
		{
			File.WriteAllText(Path.Combine(SaveFolder, "start.hmb"), "not a table");
			SaveTask(1);

			Assert.Null(RunScheduler(TimeSpan.FromSeconds(4)));
			Assert.False(File.Exists(Path.Combine(ProgramFolder, "vcscheduler.log")));
		}
	}
}

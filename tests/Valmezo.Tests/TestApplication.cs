using System;
using System.IO;
using System.Reflection;
using Dravelin.SharedCore.Application;

namespace Valmezo.Tests
{
	/// <summary>
	/// Puts the application data folder (InvApplication.LocalApplicationDataPath) under a temporary folder of the
	/// tests. The test host has no entry assembly, so the company and product that every program of the solution
	/// carries, and the program folder (the tests' output folder, which holds the tool programs and data files), are
	/// set here. Mono's file dialogs open on the desktop folder when the folder they last showed is gone, and stop
	/// with a message when the desktop is missing too, as on a new machine: the tests' user has one under the root.
	/// The message boxes play their system sound; on a machine with no sound card Mono's player spins on a thread-pool
	/// thread for good, one for each box, until the later tests starve: ALSA's default device is the null device here.
	/// </summary>
	internal static class TestApplication
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "sharedcore-" + Guid.NewGuid().ToString("N"));

		static TestApplication()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Directory.CreateDirectory(Path.Combine(Root, "Desktop")).FullName);
			string sound = Path.Combine(Root, "asound.conf");
			File.WriteAllText(sound, "pcm.!default { type null }\n");
			Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", sound);
			typeof(InvApplication).GetField("company", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "Zalvitec");
			typeof(InvApplication).GetField("product", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "vConverter");
			typeof(InvApplication).GetField("executableDirectory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, AppDomain.CurrentDomain.BaseDirectory);
			AppDomain.CurrentDomain.ProcessExit += delegate { if (Directory.Exists(Root)) Directory.Delete(Root, true); };
		}

		/// <summary>Called by the tests' module initializer, before the first test.</summary>
		public static void Prepare()
		{
		}
	}
}

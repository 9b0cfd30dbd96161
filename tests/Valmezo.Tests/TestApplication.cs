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
	/// set here.
	/// </summary>
	internal static class TestApplication
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "sharedcore-" + Guid.NewGuid().ToString("N"));

		static TestApplication()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
			typeof(InvApplication).GetField("company", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "Zalvitec");
			typeof(InvApplication).GetField("product", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "vConverter");
			typeof(InvApplication).GetField("executableDirectory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, AppDomain.CurrentDomain.BaseDirectory);
			AppDomain.CurrentDomain.ProcessExit += delegate { if (Directory.Exists(Root)) Directory.Delete(Root, true); };
		}

		/// <summary>Called first by every test that reads or writes the application's data.</summary>
		public static void Prepare()
		{
		}
	}
}

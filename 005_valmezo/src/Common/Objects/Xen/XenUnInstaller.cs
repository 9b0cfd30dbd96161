/*
 * Runs the full uninstall script on a server as a background task and records whether it
 * succeeded. The constructor takes the connection details. PerformTask then opens a command layer
 * with them, runs the script and logs its output. Callers read Result after the task has run.
 */
#region Using
using System;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedGui.Common.Background;
using Zalvitec.Commands;
using Dravelin.SharedCore.ESX;
using System.Management;
using System.Management.Instrumentation;
using Dravelin.SharedCore.Common;
#endregion

namespace Dravelin.Valmezo.Client.Common.Objects.Xen
{
	class XenUnInstaller : InvBackgroundTask
	{
		#region Custom methods & Event Handlers
		ServerInfo si;

		public bool Result
		{
			get { return result; }
		}
		/// <summary>
		/// Starts as true, so Result reads true if it is checked before PerformTask has run.
		/// </summary>
		bool result = true;


		#endregion
		#region Initialization
		public XenUnInstaller(ServerInfo serverInfo)
		{
			si = serverInfo;
		}
		#endregion

		#region Background Task Related Methods
		public override void PerformTask()
		{
			// The first password argument is the root password only when the login is exactly
			// "root" (ordinal CompareTo equal to 0). Any other login gets the ordinary ESX
			// password, while the root password is always passed as well.
			CommandLayer testRunner = new CommandLayer(si.Address, si.EsxLogin, si.EsxLogin.CompareTo("root") == 0 ? si.EsxRootPassword : si.EsxPassword, si.EsxRootPassword, si.SSHPort);
			string output = "";        

			try
			{
				System.Text.RegularExpressions.Regex errorTest = new System.Text.RegularExpressions.Regex("ERROR");
				 
				output = testRunner.RunUninstallScript(ScriptsEnum.FullUninstall);

                Log.InfoFormat("UnInstall log:\n{0}", output);

				// The pattern has no options, so it is case-sensitive and matches "ERROR" anywhere
				// in the output. For example, "step 3 ERROR: disk busy" gives false, but "error"
				// alone gives true.
				if (errorTest.Match(output).Success)
					result = false;
				else
					result = true;
			}
			catch (Exception ex)
			{
				// Any exception from building the regex, running the script or logging makes
				// Result false instead of letting the exception leave the task.
				output = ex.Message;
				result = false;
			}
		}
		#endregion
	}
}

/*
 * Runs the full uninstall script on an ESX server as a background task and reports success through
 * Result. Result is false when the script output contains the text ERROR anywhere or when the call
 * throws; otherwise it is true.
 */
#region using
using System;

using Zalvitec.Commands;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using System.Text.RegularExpressions;
#endregion


namespace Dravelin.Valmezo.Client.Common.Objects.ESX
{
    class EsxUnInstaller : InvBackgroundTask
    {
        public bool Result { get { return result; } }

        ServerInfo si;
        bool result = true;

        public EsxUnInstaller(ServerInfo serverInfo)
        {
            si = serverInfo;
        }

        public override void PerformTask()
        {
            // The password is the root password only when the login compares equal to root. Any
            // other login uses the ordinary password, and the root password is passed on
            // separately either way.
            CommandLayer cl = new CommandLayer(si.Address, si.EsxLogin, si.EsxLogin.CompareTo("root") == 0
                ? si.EsxRootPassword
                : si.EsxPassword, si.EsxRootPassword, si.SSHPort);
            string uninstallLog = "";
            try
            {
                Regex regex;
                regex = new Regex("ERROR");
                uninstallLog = cl.RunUninstallScript(ScriptsEnum.FullUninstall);
                Log.InfoFormat("UnInstall log:\n{0}", uninstallLog);
                result = true;
                if (regex.Match(uninstallLog).Success)
                {
                    result = false;
                }
            }
            catch (Exception e)
            {
                uninstallLog = e.Message;
                result = false;
            }
        }
    }
}

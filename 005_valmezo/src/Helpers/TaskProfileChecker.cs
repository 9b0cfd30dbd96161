/*
 * Corrects a migration task's adapter type and shows a warning each time it changes the value.
 * When the task migrates OS disks and a source OS disk is Win2K8 or Win2K3, an Lsi adapter is
 * replaced by VMXNET3. Next, if the adapter is not in the list from
 * TaskChecker.GetAcceptableAdapters, the code picks VMXNET, else VMXNET3, else the first
 * acceptable adapter, else unknown. It then warns, logs the message and stores the choice.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Common;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Tools;
using XenAPI;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedGui.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.Valmezo.Client.Gui.Misc;

namespace Dravelin.Valmezo.Client.Helpers
{
    class TaskProfileChecker
    {
        public static void CheckProfile(MigrationTask migrationTask)
        {
            if (migrationTask.HasDisksForOsMigration)
            {
                //Determine whether there physical windows disk on server
                bool isWindowsDisk = false;
                foreach (LogicalDisk disk in migrationTask.SourceServer.DisksWithOs)
                {
                    if (disk.OsInfo.Version == OsVersion.Win2K8 ||
                        disk.OsInfo.Version == OsVersion.Win2K3)
                    {
                        isWindowsDisk = true;
                        break;
                    }
                }
                if(isWindowsDisk &&
                    migrationTask.X2VMigrationOptions.AdapterType == AdapterType.Lsi)
                {
                    InvMessageBox.ShowWarning(Program.mainForm, Translator.GetString("MW_LsiNotAppliedForWindows"));
                    migrationTask.X2VMigrationOptions.AdapterType = AdapterType.VMXNET3;
                }
            }
            // This check also runs after the Lsi replacement, so VMXNET3 can itself be replaced if
            // it is not acceptable.
            List<AdapterType> acceptableAdapters = TaskChecker.GetAcceptableAdapters(migrationTask);
            if (!acceptableAdapters.Contains(migrationTask.X2VMigrationOptions.AdapterType))
            {
                AdapterType adapter = AdapterType.unknown;
                if (acceptableAdapters.Contains(AdapterType.VMXNET)) //VMXNET is recommended adapter
                {
                    adapter = AdapterType.VMXNET;
                }
                else if (acceptableAdapters.Contains(AdapterType.VMXNET3))
                {
                    adapter = AdapterType.VMXNET3;
                }
                else if (acceptableAdapters.Count > 0)
                {
                    adapter = acceptableAdapters[0];
                }
                // The message is built before the assignment below, so {type} names the rejected
                // adapter, not its replacement.
                string message = Translator.GetString("MW_NotAppliedAdapterType").Replace(
                    "{name}", migrationTask.TaskProfile.ProfileName).Replace(
                    "{type}", migrationTask.X2VMigrationOptions.AdapterType.ToString());
                InvMessageBox.ShowWarning(Program.mainForm,message);
                Log.Warn(message);
                migrationTask.X2VMigrationOptions.AdapterType = adapter;
            }
        }

    }
}

/*
 * Checks whether a migration task's target VM already exists, choosing by target type: an ESX
 * lookup, a Xen lookup, or the presence of the descriptor file for a shared folder.
 */
using System.IO;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Xen;

namespace Dravelin.SharedCore.Utils
{
    public static class VmHelper
    {
        public static bool VmExists(MigrationTask task)
        {
            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
            {
                EsxApi remoteServer = new
                    EsxApi();
                return remoteServer.IsVmExists(task.TargetVMName, task.EsxServer);
            }
            if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                // The Xen server is read from EsxServer through an "as" cast, so a different type
                // is passed on as null.
                return XenSpecManager.CheckVMExists(task.TargetVMName, task.EsxServer as XenServerInfo);
            }
			if (task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
			{
				return File.Exists(task.VmDescriptorFile);
			}
            // Any other target type throws InvException.
            throw new InvException("Unknown task type");
        }

    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Common;
using Dravelin.Valmezo.Client.Tools;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Common;
using XenAPI;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Computer;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Utils;
using Dravelin.Valmezo.Client.Gui.Main;

namespace Dravelin.Valmezo.Client.Gui.Utils
{
    class XenFolderCheck
    {
        /// <summary>
        /// "/vmfs/volumes/ds1/vm/a.vmdk" and "ds1/vm" both give "ds1". Any other path that starts
        /// with '/' gives "volumes". An empty url throws IndexOutOfRangeException.
        /// </summary>
        private string getDatastoreName(string url)
        {
            // url is in the form "/vmfs/volumes/DATASTORE_NAME/path", and we want to extract the DATASTORE_NAME
            string DatastoreName;

            if (url.StartsWith("/vmfs/volumes/"))
            {
                int start = "/vmfs/volumes/".Length;
                int end = url.IndexOf('/', start);
                // if there is no '/' after the '/vmfs/volumes/', then assume not
                // and set the datastore name to the end of the URL
                if (end == -1)
                    end = url.Length;
                DatastoreName = url.Substring(start, end - start);
            }
            else if (url[0] != '/')
            {
                // the path does not start with '/', assume it's the datastore name it is there
                int start = 0;
                int end = url.IndexOf('/', start);
                // if there is no '/' at all, then the datastore name
                // runs to the end of the URL
                if (end == -1)
                    end = url.Length;
                DatastoreName = url.Substring(start, end - start);
            }
            else
            {
                // can't find '/vmfs/volumes/', just call it "volumes";
                DatastoreName = "volumes";
            }
            return DatastoreName;
        }
        /// <summary>
        /// Throws HmbValidationException when the target SR lacks room for the disks plus 5%. A
        /// null disk list skips the check.
        /// </summary>
        public void Check(MigrationTask task)
        {
            long availableCapacityOnTarget = 0;

            if (task.DisksForMigration == null)
                return;
            if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                try
                {
                    Session session = new Session(task.EsxServer.Address, task.EsxServer.VmwareSDKPort);
                    session.login_with_password("root", task.EsxServer.EsxRootPassword);

                    // Only the first SR with this name label is used.
                    List<XenRef<SR>> sr = SR.get_by_name_label(session, task.TargetFolder);
                    if (sr.Count == 0)
                    {
                        Log.Error("Xen return SR.Count=0");
                        throw new HmbValidationException(Translator.GetString("ME_XENConnectionFailed"));
                    }
                    // Free space is the physical size minus the physical utilisation.
                    availableCapacityOnTarget =
                        SR.get_physical_size(session, sr[0].ServerOpaqueRef) -
                        SR.get_physical_utilisation(session, sr[0].ServerOpaqueRef);
                    // Logout is skipped when any earlier call throws.
                    session.logout();

                }
                catch (Exception)
                {
                    throw new HmbValidationException(Translator.GetString("ME_XENConnectionFailed"));
                }
            }
            long capacityForDevices = 0;
            for (int i = 0; i < task.DisksForMigration.Count; ++i)
            {
                // Each disk counts at the larger of its Size and Resize.
                if (task.DisksForMigration[i].Resize < task.DisksForMigration[i].Size)
                {
                    capacityForDevices += task.DisksForMigration[i].Size;
                }
                else
                {
                    capacityForDevices += task.DisksForMigration[i].Resize;
                }
            }

            // 5% margin: 100 GB of disks needs 105 GB available.
            if (capacityForDevices * 1.05 > availableCapacityOnTarget)
            {
                throw new HmbValidationException(Translator.GetString("MW_SelectAnotherDisk"));
            }
        }
    }
}

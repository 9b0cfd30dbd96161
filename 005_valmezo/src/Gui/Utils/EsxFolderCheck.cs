/*
 * Validates before a migration that the target datastores can hold the task's disks, throwing
 * HmbValidationException at the first failure. When the target is an ESX server it connects first.
 * Non-RDM disks are grouped by the datastore name taken from their target image path, and their
 * required sizes are summed per datastore. Each sum plus 5% is checked against that datastore's
 * free space and, when needed, its maximum file size. With separate image files each disk is also
 * checked alone, and RDM disks are checked against their own RdmSize.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.ESX;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.Valmezo.Client.Gui.Utils {
    internal class EsxFolderCheck {

        /// <summary>
        /// "/vmfs/volumes/ds1/vm/a.vmdk" gives "ds1", "ds1/vm/a.vmdk" also gives "ds1", and any
        /// other absolute path such as "/x/a.vmdk" gives the fixed name "volumes", so all such
        /// paths share one entry.
        /// </summary>
        private string getDatastoreName(string url) {
            if (url.StartsWith("/vmfs/volumes/")) {
                int start = "/vmfs/volumes/".Length;
                int end = url.IndexOf('/', start);
                if (end == -1) {
                    end = url.Length;
                }

                return url.Substring(start, end - start);
                
            } else if(url[0] != '/') {
                int start = 0;
                int end = url.IndexOf('/', start);
                if (end == -1) {
                    end = url.Length;
                }

                return url.Substring(start, end);

            } else {
                return "volumes";
            }
        }
        
        /// <summary>
        /// Checks the esx folder.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <exception cref="HmbValidationException">if folder is invalid</exception>
        public void Check(MigrationTask task) {
            // Both maps are keyed by datastore name: free space reported by the server, and the
            // summed required size of the disks placed there.
            Dictionary<string, long> availabliSpaceList = new Dictionary<string, long>();
            Dictionary<string, long> usedList = new Dictionary<string, long>();

            ESXController esx = new ESXController();

            if (task.DisksForMigration == null) {
                return;
            }

            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer && !esx.connect("test", "https://" + task.EsxServer.Address + "/sdk", "root", task.EsxServer.EsxRootPassword)) {
                throw new HmbValidationException(Translator.GetString("ME_ESXConnectionFailed"));
            }

            for (int i=0; i< task.DisksForMigration.Count; i++) {
                if (task.DisksForMigration[i].UseRdm) {
                    continue;
                }

                Log.InfoFormat("Check free space for drive \"{0}\", \"{1}\"", task.DisksForMigration[i].Name, task.GetTargetImageFileName(i, false));

                string name = getDatastoreName(task.GetTargetImageFileName(i, false));

                long availabliSpace;
                
                // Free space is fetched once per datastore. If getFreeSpace fails, nothing is
                // stored, so the next disk on that datastore retries, and a datastore that never
                // succeeds is left out of the comparison loop below.
                if (!availabliSpaceList.TryGetValue(name, out availabliSpace)) {
                    long space = 0;
                    if(esx.getFreeSpace(task.GetTargetImageFileName(i, false), out space)) {
                        Log.InfoFormat("Free space for \"{0}\" is {1}", name, space);
                        availabliSpaceList.Add(name, space);
                    }
                }
                
                // With sector copying a shrink is ignored and the full Size counts; otherwise
                // Resize counts unless it is 0. For Size 100 and Resize 80 that gives 100 with
                // sector copying, 80 without; for Resize 0 it gives 100.
                long usedSpace = task.DisksForMigration[i].Resize < task.DisksForMigration[i].Size && task.UseSectorCopying ? task.DisksForMigration[i].Size : task.DisksForMigration[i].Resize == 0 ? task.DisksForMigration[i].Size : task.DisksForMigration[i].Resize;
                
                long used;
                // Disks on the same datastore add up: two disks of 100 and 50 leave 150 in the
                // map.
                if (usedList.TryGetValue(name, out used)) {
                    usedSpace += used;
                    usedList[name] = usedSpace;
                    Log.InfoFormat("Change used space for \"{0}\" to {1}", name, usedSpace);

                } else {
                    usedList.Add(name, usedSpace);
                    Log.InfoFormat("Add used space for \"{0}\" - {1}", name, usedSpace);
                }
            }

            foreach (string datastore in availabliSpaceList.Keys) {
                long available;
                
                if (availabliSpaceList.TryGetValue(datastore, out available)) {
                    Log.InfoFormat("Check \"{0}\" - [-]{1} vs {2}", datastore, usedList[datastore] * 1.05, available);

                    // A 5% margin is added: a used total of 200 becomes 210, so 205 available
                    // fails.
                    if (usedList[datastore] * 1.05 > available) {
                        throw new HmbValidationException(Translator.GetString("MW_SelectAnotherDisk"));
                    }

                    // When SeparateImageFiles and UseRdm are both false, the whole per-datastore
                    // total plus 5% must also stay within the maximum file size the server reports
                    // for that datastore.
                    if (!task.SeparateImageFiles && !task.UseRdm) {
                        long maxFileSize = 0;
                        esx.getDatastoreMaxFileSize(datastore, out maxFileSize);

                        if (usedList[datastore] * 1.05 > maxFileSize) {
                            throw new HmbValidationException(Translator.GetString(typeof(EsxFolderCheck), "BlockSizeTooSmall"));
                        }
                    }
                }
            }

            //большие файлы

            if (task.SeparateImageFiles) {
                // Each disk is checked alone against the maximum file size for its target path,
                // using the same required-size rule as above; a failed lookup is only logged and
                // the disk passes.
                for (int i = 0; i < task.DisksForMigration.Count; i++) {

                    #region maxFileSize

                    long maxFileSize = 0;
                    bool success;

                    success = esx.getDatastoreMaxFileSize(task.GetTargetImageFileName(i, false), out maxFileSize);
                    
                    if (!success) {
                        Log.ErrorFormat("maxFileSize was not completed successfully for disk {0}", i + 1);
                    } else {

                        long usedSpace = task.DisksForMigration[i].Resize < task.DisksForMigration[i].Size && task.UseSectorCopying ? task.DisksForMigration[i].Size : task.DisksForMigration[i].Resize == 0 ? task.DisksForMigration[i].Size : task.DisksForMigration[i].Resize;

                        // Disks with a non-empty RdmName skip this size check.
                        if (usedSpace * 1.05 > maxFileSize && String.IsNullOrEmpty(task.DisksForMigration[i].RdmName)) { // check the rmd Name, if it is not null or empty we are in a rmd situation
                            Log.InfoFormat("size*1.05 = {0} > {1}",(usedSpace* 1.05), maxFileSize);
                            throw new HmbValidationException(Translator.GetString(typeof(EsxFolderCheck), "BlockSizeTooSmall"));
                        }
                    }

                    #endregion
                }

            }

            //RDM
            for (int i = 0; i < task.DisksForMigration.Count; i++) {
                LogicalDisk disk = task.DisksForMigration[i];
                if (disk.UseRdm) {
                    // An RDM disk needs RdmSize at least 5% over the larger of Resize and Size:
                    // Size 100 with Resize 120 needs 126 or more.
                    if (disk.RdmSize < (disk.Resize > disk.Size ? disk.Resize : disk.Size) * 1.05) {
                        throw new HmbValidationException(Translator.GetString("MW_SelectAnotherDisk"));
                    }
                }
            }

            esx.disconect();
        }

    }
}

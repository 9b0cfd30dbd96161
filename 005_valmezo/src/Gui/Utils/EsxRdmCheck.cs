/*
 * Checks that the task's RDM size can hold all disks for migration plus a 5% margin, throwing
 * HmbValidationException if it cannot.
 */
using System.Text;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.ESX;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.Valmezo.Client.Gui.Utils {
    internal class EsxRdmCheck {
        private const double precalcCoef = 1.05;
        /// <summary>
        /// Checks the RDM folder.
        /// </summary>
        /// <exception cref="HmbValidationException">if folder is invalid</exception>
        public void Check(MigrationTask task) {

            long totalToUseSize = 0;
            int smallestIndex = -1;

            // Disks that grow add their Resize, the rest their Size. smallestIndex only holds one
            // such disk back and adds it later, so each counts once: Size 100 with Resize 150,
            // then Sizes 200 and 50, sum to 400.
            for (int disc = 0; disc < task.DisksForMigration.Count; disc++) {
                if (task.DisksForMigration[disc].Resize > task.DisksForMigration[disc].Size) {
                    totalToUseSize += task.DisksForMigration[disc].Resize;

                } else if (smallestIndex == -1) {
                    smallestIndex = disc;
                
                } else if (task.DisksForMigration[disc].Size < task.DisksForMigration[smallestIndex].Size) {
                    totalToUseSize += task.DisksForMigration[disc].Size;

                } else {
                    totalToUseSize += task.DisksForMigration[smallestIndex].Size;
                    smallestIndex = disc;
                }

            }

            if (smallestIndex != -1) {
                totalToUseSize += task.DisksForMigration[smallestIndex].Size;
            }

            // add some little free space
            totalToUseSize = (long)(totalToUseSize * precalcCoef);

            // Compared after the margin: 400 becomes 420, so an RdmSize of 410 fails.
            if (task.RdmSize < totalToUseSize) {
                throw new HmbValidationException(Translator.GetString("MW_SelectAnotherDisk"));
            }
        }

    }
}

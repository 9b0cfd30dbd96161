/*
 * Validates a migration task by adding up the sizes of its disks and comparing the total with the
 * largest image the chosen virtual disk format allows. A total over the limit raises
 * HmbValidationException with a translated message; VM types other than VHD and VMDK are not
 * checked.
 */
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;

namespace Dravelin.Valmezo.Client.Gui.Utils
{   
    internal static class ImageSizeChecker
    {        
        /// <summary>
        /// Limits in bytes: 128 GB for VHD on an IDE adapter, 2048 GB for VHD on any other adapter,
        /// and 950 GB for VMDK on any adapter.
        /// </summary>
        private static readonly long MaxVhdIDESize = (long)VolumeSizeConverter.ConvertGigabytesToBytes(128d);
        private static readonly long MaxVhdSCSISize = (long)VolumeSizeConverter.ConvertGigabytesToBytes(2048d);
        private static readonly long MaxVmdkSize = (long)VolumeSizeConverter.ConvertGigabytesToBytes(950d);        
        
        public static void Check(MigrationTask task)
        {
            long totalSize = 0;
            foreach (LogicalDisk logicalDisk in task.DisksForMigration)
            {
                // A Resize of 0 means the disk keeps its size; otherwise the requested new size is
                // counted. Example: a 100 GB disk with Resize 0 plus an 80 GB disk resized to 40
                // GB gives 140 GB, which exceeds the IDE VHD limit but not the other VHD limit.
                if (logicalDisk.Resize == 0)
                {
                    totalSize += logicalDisk.Size;
                }
                else
                {
                    totalSize += logicalDisk.Resize;
                }
            }                                    
            
            // VHD
            if (task.X2VMigrationOptions.VmType == VmType.Vhd || task.X2VMigrationOptions.VmType == VmType.VhdDynamic)
            {                                
                // Fixed and dynamic VHD share the same limits; only the adapter type decides
                // between 128 GB and 2048 GB.
                if (task.X2VMigrationOptions.AdapterType == AdapterType.Ide && totalSize > MaxVhdIDESize)
                {
                    throw new HmbValidationException(Translator.GetString("MW_VHDIDESpace"));
                }                                
            }

            // VHD on a non-IDE adapter
            if (task.X2VMigrationOptions.VmType == VmType.Vhd || task.X2VMigrationOptions.VmType == VmType.VhdDynamic)
            {

                if (task.X2VMigrationOptions.AdapterType != AdapterType.Ide && totalSize > MaxVhdSCSISize)
                {
                    throw new HmbValidationException(Translator.GetString("MW_VHDSCSISpace"));
                }                
            }

            // VMDK
            if (task.X2VMigrationOptions.VmType == VmType.Vmdk || task.X2VMigrationOptions.VmType == VmType.VmdkDynamic)
            {
                // VMDK has a single limit, whatever the adapter.
                if (totalSize > MaxVmdkSize)
                {
                    throw new HmbValidationException(Translator.GetString("MW_VMDKSpace"));
                }
            }            
        }        
    }
}

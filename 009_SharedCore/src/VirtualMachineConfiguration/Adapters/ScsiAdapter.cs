/*
 * Hands out device keys on a SCSI adapter from a counter that never reuses a number and skips one
 * reserved slot.
 */
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Adapters
{
    public class ScsiAdapter : VirtualAdapter
    {
        // Constants

        const int maxScsiControllerDevices = 16;
        const int reservedDevice = 7;
        private int devicesNumber = 0;

        // Constructor
        public ScsiAdapter(int linkedKey) : 
            base(AdapterType.Scsi, linkedKey)
        { }
        

        // Methods
        protected override bool InstallConcreteDevice(VirtualDevice dev)
        {
            // Keys run from 0 to 15 with 7 skipped: after key 6 the counter moves from 7 to 8, and
            // after key 15 it reaches 16. So after 15 devices, the next install returns false.
            if (devicesNumber == maxScsiControllerDevices)
                return false;

            dev.LinkedKey = devicesNumber++;
            if (devicesNumber == reservedDevice)
                devicesNumber++;
            
            return true;
        }

        /// <summary>
        /// Uninstalling never lowers the counter, so a freed key is not handed out again.
        /// </summary>
        protected override bool UninstallConcreteDevice(VirtualDevice dev)
        {
            return true;
        }
    }
}

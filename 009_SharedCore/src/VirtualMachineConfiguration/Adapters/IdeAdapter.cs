/*
 * IDE adapter that accepts only virtual disks and CD-ROM drives on install and reports success for
 * uninstalling any device.
 */
using System;

using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Adapters
{
    public class IdeAdapter : VirtualAdapter
    {
        public IdeAdapter(int linkedKey)
            : base(AdapterType.Ide, linkedKey)
        {

        }
        //Install
        protected override bool InstallConcreteDevice(VirtualDevice dev)
        {
            if (dev.Type == DeviceType.VirtualDisk || dev.Type == DeviceType.CdRom)
                return true;
            return false;
        }

        //Uninstall
        protected override bool UninstallConcreteDevice(VirtualDevice dev)
        {
            return true;
        }
    }
}

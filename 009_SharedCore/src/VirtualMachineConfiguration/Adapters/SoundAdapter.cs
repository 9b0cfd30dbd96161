/*
 * Sound adapter that reports success for installing or uninstalling any device, with no
 * device-type check.
 */
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;


namespace Dravelin.SharedCore.VirtualMachineConfiguration.Adapters
{
    public class SoundAdapter : VirtualAdapter
    {
        public SoundAdapter(int linkedKey)
            : base(AdapterType.Sound, linkedKey)
        {

        }
        
        //Install
        protected override bool InstallConcreteDevice(VirtualDevice dev)
        {
            return true;
        }


        //Uninstall
        protected override bool UninstallConcreteDevice(VirtualDevice dev)
        {
            return true;
        }
    }
}

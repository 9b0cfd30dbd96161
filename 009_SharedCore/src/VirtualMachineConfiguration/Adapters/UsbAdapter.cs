using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Adapters
{
    /// <summary>
    /// Некий списко USB-банков на виртуальную машину
    /// </summary>
    public class UsbAdapter : VirtualAdapter
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="linkedKey">Key of VirtualMachine to what this adapter is linked.</param>
        public UsbAdapter(int linkedKey) : base(AdapterType.Usb, linkedKey) { }

        /// <summary>
        /// Конкретный метод установки адаптера для определенного типа машины
        /// </summary>
        /// <param name="dev">Установленное в машину устройство</param>
        /// <returns>True в случае успешной установки</returns>
        protected override bool InstallConcreteDevice(VirtualDevice dev)
        {
            // Always reports success without touching the device, so a USB install never fails at
            // this level.
            return true;
        }

        /// <summary>
        /// Конкретный метод удаления адаптера для определенного типа машины
        /// </summary>
        /// <param name="dev">Установленное в машину устройство</param>
        /// <returns>True в случае успешной установки</returns>
        protected override bool UninstallConcreteDevice(VirtualDevice dev)
        {
            // Always reports success without touching the device, so a USB uninstall never fails
            // at this level.
            return true;
        }
    }
}

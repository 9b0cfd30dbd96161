using Dravelin.SharedCore.Computer.Attributes;
using Dravelin.SharedCore.VirtualMachineConfiguration.Attributes;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Enums
{
    /// <summary>
    /// Identifies type of the target virtual machine.
    /// </summary>
    public enum VmKind
    {
        /// <summary>
        /// Value 0 is the default of an unset field and carries no file extensions.
        /// </summary>
        Uncknown = 0,

        /// <summary>
        ///  Represents machines for WMWare vesion 4+.
        /// </summary>
        [ConfigFileExtension("vmx")]
        [FileExtension("vmdk")]
        VMWare = 1,

        /// <summary>
        /// Represents machines fro VMWare version 3.x.
        /// </summary>
        [ConfigFileExtension("vmx")]
        [FileExtension("vmdk")]
        LegacyVMWare = 2,

        /// <summary>
        /// Represents machines for Microsoft Virtual PC version 7.0.
        /// </summary>
        [ConfigFileExtension("vmc")]
        [FileExtension("vhd")]
        VirtualPC = 3,

        /// <summary>
        /// Represents machines for Microsoft Virtual Server 2005 R2.
        /// </summary>
        [ConfigFileExtension("vmc")]
        [FileExtension("vhd")]
        VirtualServer = 4,

        /// <summary>
        /// Represents machines for Virtual Iron.
        /// </summary>
        [ConfigFileExtension("vmc")]
        [FileExtension("vhd")]
        VirtualIron = 5,

        [ConfigFileExtension("hvm")]
        [FileExtension("img")]
        Xen = 6,

        /// <summary>
        /// Esx shares vmdk with VMWare, so a disk extension alone cannot tell them apart; vmx and
        /// vmc are shared too.
        /// </summary>
        [ConfigFileExtension("esx")]
        [FileExtension("vmdk")]
        Esx = 7
    }
}

using System;

namespace Dravelin.SharedCore.Computer.Attributes
{
    /// <summary>
    /// Determines whether a operating system is supported under a specific VM type.
    /// The OsVersions attribute determines the Os versions that are unupported by a VM type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public sealed class VmTypeAttribute : Attribute
    {
        /// <summary>
        /// Stays null unless UnsupportedOsVersions is set, so readers must handle null as "no
        /// versions excluded".
        /// </summary>
        private OsVersion[] unsupportedOsVersions = null;
        /// <summary>
        /// The constructor always overwrites this default with its argument.
        /// </summary>
        private VmType vmType = VmType.Vmware;

        /// <summary>
        /// Initializes a new instance of the VmTypeAttribute class using its type parameter.
        /// </summary>
        /// <param name="vmType">The type of the Virtual Machine that is being used.</param>
        /// <remarks>
        /// By default, all Os versions are supported. To determine which versions are not supported, set the OsVersions attribute.
        /// </remarks>
        public VmTypeAttribute(VmType vmType)
        {
            this.vmType = vmType;
        }

        /// <summary>
        /// Gets the Vm type that is currently configured with the attribute.
        /// </summary>
        public VmType VmType
        {
            get { return this.vmType; }
        }

        /// <summary>
        /// Gets or sets the Os versions that are unsupported under the Vm type that is currently configured.
        /// </summary>
        /// <example>
        /// The following code determines whether VmwareXp is supported under Vmware Workstation. It is not, hence the line 'UnsupportedOsVersions = new OsVersion[] {OsVersion.VistaBusiness, OsVersion.VistaHomePremium}'.
        /// 	[VmTypeAttribute(VmType.VmwareWorkstation, UnsupportedOsVersions = OsVersion.VistaBusiness, OsVersion.VistaHomePremium)]
        /// 	VmwareXp = 1,
        /// </example>
        public OsVersion[] UnsupportedOsVersions
        {
            get { return this.unsupportedOsVersions; }
            // Stores the array reference itself. Later changes to the caller's array show through
            // this property.
            set { this.unsupportedOsVersions = value; }
        }
    }
}

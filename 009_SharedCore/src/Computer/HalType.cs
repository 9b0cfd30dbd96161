/*
 * Lists HAL types, each tagged with whether it is an ACPI HAL, which VmType kinds it applies to
 * and whether it needs preparing. Members take implicit values from 0, so Apic is 0 and the enum's
 * default value, while Undefined is 7 and Any is 8.
 */
namespace Dravelin.SharedCore.Computer
{
    public enum HalType
    {
        [Attributes.AcpiHal(false)]         [Attributes.VmType(VmType.VServer)]
        [Attributes.VmType(VmType.Vmware)]  [Attributes.VmType(VmType.LegacyVmware)]
        [Attributes.VmType(VmType.Vpc)]     [Attributes.VmType(VmType.VIron)]                
        [Attributes.VmType(VmType.XEN)]     [Attributes.VmType(VmType.VMFS)]
        [Attributes.NeedsPreparing]         Apic,
 
        [Attributes.AcpiHal(false)]         [Attributes.VmType(VmType.Vmware)]
        [Attributes.VmType(VmType.LegacyVmware)]
        [Attributes.VmType(VmType.XEN)]     [Attributes.VmType(VmType.VMFS)]
        [Attributes.NeedsPreparing]         Mps,

        [Attributes.AcpiHal(false)]			[Attributes.VmType(VmType.LegacyVmware)]
        [Attributes.VmType(VmType.Vmware)]  [Attributes.VmType(VmType.Vpc)]
        [Attributes.VmType(VmType.VIron)]	[Attributes.VmType(VmType.VServer)]
		[Attributes.VmType(VmType.XEN)]		[Attributes.VmType(VmType.VMFS)]
        [Attributes.NeedsPreparing]         Standard,

        [Attributes.AcpiHal(true)]          [Attributes.VmType(VmType.LegacyVmware)]
        [Attributes.VmType(VmType.Vmware)]  [Attributes.VmType(VmType.VIron)]
        [Attributes.VmType(VmType.XEN)]
        [Attributes.VmType(VmType.VMFS)]    [Attributes.NeedsPreparing]         Macpi,

        [Attributes.AcpiHal(true)]			[Attributes.VmType(VmType.LegacyVmware)]
		[Attributes.VmType(VmType.Vmware)]	[Attributes.VmType(VmType.VMFS)]		
        [Attributes.VmType(VmType.XEN)]		[Attributes.NeedsPreparing]			Aacpi,

        /// <summary>
        /// Acpi is the only member whose VmType tags exclude an OS version: under Vmware and
        /// LegacyVmware it does not apply to Win2K.
        /// </summary>
        [Attributes.AcpiHal(true)]          [Attributes.VmType(VmType.LegacyVmware, UnsupportedOsVersions = new OsVersion[] { OsVersion.Win2K })]
        [Attributes.VmType(VmType.Vmware, UnsupportedOsVersions = new OsVersion[] { OsVersion.Win2K })]
        [Attributes.VmType(VmType.XEN)]     [Attributes.VmType(VmType.Vpc)]
        [Attributes.VmType(VmType.VIron)]	[Attributes.VmType(VmType.VServer)]
        [Attributes.NeedsPreparing]         Acpi,

        /// <summary>
        /// Cmpa is marked as an ACPI HAL but has no VmType or NeedsPreparing tag.
        /// </summary>
        [Attributes.AcpiHal(true)]          Cmpa,
        
        /// <summary>
        /// Undefined and Any carry no attributes at all.
        /// </summary>
        Undefined,

        Any
    }
}

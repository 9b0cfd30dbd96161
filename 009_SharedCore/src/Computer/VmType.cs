/*
 * Enumerates virtual machine and disk formats. Each of the first nine members has attributes that
 * give a disk file extension, a descriptor file extension and two recommended HAL types. Several
 * members have identical attributes: Vmware, LegacyVmware and File match, as do Vpc and VServer,
 * and XEN and XenUnmanaged. So the attributes alone cannot map back to one member. No member is 0,
 * so default(VmType) matches no named member.
 */
using Dravelin.SharedCore.Computer.Attributes;

namespace Dravelin.SharedCore.Computer
{
    public enum VmType
    {
        /// <summary>
        /// Computer.HalType here names the same type as the bare HalType on the other members,
        /// because this enum sits in the Computer namespace.
        /// </summary>
        [FileExtension("vmdk")]
        [DescriptorFileExtension("vmx")]
        [RecommendedHalType(Computer.HalType.Mps, Computer.HalType.Aacpi)]
        VMFS = 1,
        [FileExtension("vmdk")]
        [DescriptorFileExtension("vmx")]
        [RecommendedHalType(HalType.Mps, HalType.Macpi)]
        Vmware = 2,
        [FileExtension("vhd")]
        [DescriptorFileExtension("vmc")]
        [RecommendedHalType(HalType.Apic, HalType.Acpi)]
        Vpc = 3,
        [FileExtension("vmdk")]
        [DescriptorFileExtension("vmx")]
        [RecommendedHalType(HalType.Mps, HalType.Macpi)]
        LegacyVmware = 4,
        [FileExtension("vhd")]
        [DescriptorFileExtension("vmc")]
        [RecommendedHalType(HalType.Apic, HalType.Acpi)]
        VServer=5,
        [FileExtension("vhd")]
        [DescriptorFileExtension("vmc")]
        [RecommendedHalType(HalType.Apic, HalType.Macpi)]
        VIron=6,
        [FileExtension("img")]
        [DescriptorFileExtension("hvm")]
        [RecommendedHalType(HalType.Mps, HalType.Aacpi)]
        XEN=7,
        [FileExtension("img")]
        [DescriptorFileExtension("hvm")]
        [RecommendedHalType(HalType.Mps, HalType.Aacpi)]
        XenUnmanaged = 8,
        [FileExtension("vmdk")]
        [DescriptorFileExtension("vmx")]
        [RecommendedHalType(HalType.Mps, HalType.Macpi)]
        File = 9,
        /// <summary>
        /// Members from HyperV on have no attributes and number on from File, so HyperV is 10 and
        /// Rpx is 29; an attribute lookup on them finds none.
        /// </summary>
        HyperV, Vmdk, VmdkDynamic, Vhd, VhdDynamic, VirtualDisk, OpenSource, VirtualAppliance,
        VMwareVirtualCenter, VMwareVirtualCenterDevice, VMwareVirtualCenterDevice2, Acronis_Backup_And_Recovery,
        Acronis_Snapshots, Azure, CloudLab, HostedOnline, Lab, QuestDvd, QuestImg, Rpx
    }
}

/*
 * Lists storage controller types 1 to 4, each tagged with the VmType kinds it applies to and, for
 * Ide and Adaptec, NeedsPreparing, followed by network adapter types 5 to 9 and unknown at 0.
 */
namespace Dravelin.SharedCore.Computer
{
    public enum AdapterType
    {
		[Attributes.VmType(VmType.VServer)] [Attributes.VmType(VmType.Vmware)]
		[Attributes.VmType(VmType.LegacyVmware)]	[Attributes.VmType(VmType.Vpc)]
		[Attributes.VmType(VmType.VIron)]			[Attributes.VmType(VmType.XEN)]
		[Attributes.NeedsPreparing]					Ide = 1,
		
		[Attributes.VmType(VmType.VMFS)]           [Attributes.VmType(VmType.Vmware)] 
		[Attributes.VmType(VmType.LegacyVmware)]                     Lsi = 1 + 1,
		
		[Attributes.VmType(VmType.Vmware)] 
		[Attributes.VmType(VmType.VMFS)]            [Attributes.VmType(VmType.LegacyVmware)]                     	Bus = 1 + 2,
		
		[Attributes.VmType(VmType.VServer)]
		[Attributes.NeedsPreparing]	Adaptec = 1 + 3,

		// network adapters
		unknown = 0,
		E1000 = 1 + 4,
		VMXNET = 1 + 5,
		VMXNET3 = 1 + 6,
		AMDPCNetII = 1 + 7,
		IntelPro1000 = 1 + 8
    }
}

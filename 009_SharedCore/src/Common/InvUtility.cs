/*
 * Pairs byte multipliers for volume sizes with an identifier enum for tools and services, where
 * attributes attach to tool entries their executable path, extra files, protocol tag or local
 * folder. The x64 capture entry differs from the plain capture entry only in its x64 executable
 * path, the x64 paths of its three invVss libraries and its x64 folder tag. Several names in the
 * identifier enum share one numeric value, so they compare equal.
 */
using System;

namespace Dravelin.SharedCore.Common
{
	/// <summary>
	/// Each member is its unit's size in bytes, so a count times the member gives bytes: 3 Gigabyte
	/// is 3 × 1073741824 = 3221225472, which needs the long base type.
	/// </summary>
	public enum VolumeSizeUnit : long
	{
		Byte = 1,
		Kilobyte = 1024,
		Megabyte = 1024 * 1024,
		Gigabyte = 1024 * 1024 * 1024,
	}

	public enum InvUtility
	{
		Undefined = 0,
		[SupportProtocol]
		LicenseServer = 1,
		// The names that the client gives the license service
		[SupportProtocol]
		eMigratePC = LicenseServer,
		[SupportProtocol]
		Human = LicenseServer,
		[ToolExeFile("vcct.exe")]
        [ToolAdditionalFiles(new string[] { 
            "invsvd.sys", 
            "invsvd_x64.sys",
            "ntfsresize.exe",
            "invVss51.dll",
            "invVss52.dll",
            "invVss60.dll",
            "templateNTFS-flat.cab"
        })]
		[SupportProtocol]
		CaptureTool = 10,
		/// <summary>
		/// Like ClientApplication and MountTool, this entry carries no attributes, so it names no
		/// executable or extra files.
		/// </summary>
		RestoreTool = 11,
		[ToolExeFile("vcmt.exe")]
		[SupportProtocol]
		MigrationTool = 12,
		[ToolExeFile(@".\x64\vcct.exe")]
        [ToolAdditionalFiles(new string[] { 
            "invsvd.sys", 
            "invsvd_x64.sys", 
            "ntfsresize.exe",
            @".\x64\invVss51.dll",
            @".\x64\invVss52.dll",
            @".\x64\invVss60.dll",
            "templateNTFS-flat.cab"
        })]
        [SupportProtocol]
		[LocalExecutableFolder(@"x64")]
        CaptureToolX64 = 13,
		ClientApplication = 14,
		MountTool = 15,
		[ToolExeFile("vcarcinfo.exe")]
		ArcInfoTool = 16,
		[ToolExeFile("ntfsresize.exe")]
		NTFSResizeTool = 17,
		[ToolExeFile("vcshutdown.exe")]
		ShutdownTool = 18,
        [ToolExeFile("winagent.exe")]
        [ToolAdditionalFiles(new string[] { 
            "invsvd.sys", 
            "invsvd_x64.sys",
            "ntfsresize.exe"
        })]
        WindowsSftpAgent = 19,
        [ToolExeFile("BootConfigurator.exe")]
        [ToolAdditionalFiles(new string[] { 
			@".\ISO\PXE\BOOT",
            @".\ISO\PXE\EFI",
            @".\ISO\PXE\SOURCES",
            @".\ISO\PXE\BootDeployment.ini",
            @".\ISO\PXE\BOOTMGR",            
            @".\ISO\PXE\BootRestore.ini",
            @".\ISO\PXE\vConverterMonitor.ini"
        })]
        BootConfiguratorTool = 20,
        MaxUtility = 14,
    }
}

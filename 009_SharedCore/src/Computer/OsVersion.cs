/*
 * Lists operating system versions, each tagged with an EsxGuestOsString value and, except Unknown,
 * a latest service pack number. Several members share one guest string, so a string cannot be
 * mapped back to a single member.
 */
using Dravelin.SharedCore.Computer.Attributes;
using Dravelin.SharedCore.Esx;

namespace Dravelin.SharedCore.Computer
{
	public enum OsVersion
	{
        /// <summary>
        /// Unknown has no LatestSp tag and shares its guest string with WinXP, WindowsUsb and
        /// WindowsUsbEfi.
        /// </summary>
        [EsxGuestOsString( "winXPProGuest")]
		Unknown     = 0x00000,

        /// <summary>
        /// Apart from Unknown and the two Linux members, each value is a distinct single bit from
        /// 0x00001 up to 0x02000.
        /// </summary>
        [LatestSp(6)]                                   [EsxGuestOsString( "winNTGuest")]
		WinNT       = 0x00001,

        [LatestSp(4)]                                   [EsxGuestOsString( "win2000ServGuest")]
		Win2K       = 0x00002,

        [LatestSp(3)]                                   [EsxGuestOsString( "winXPProGuest")]
		WinXP       = 0x00004,

        [LatestSp(2)]                                   [EsxGuestOsString( "winNetStandardGuest")]
		Win2K3      = 0x00008,

        [LatestSp(0)]                                   [EsxGuestOsString( "winVistaGuest")]
		WinVista    = 0x00010,

        [LatestSp(0)]                                   [EsxGuestOsString( "win2008Guest")]
        Win2K8      = 0x00020,

        /// <summary>
        /// LinuxRhel5 is 0x0000F, the combined bits of WinNT, Win2K, WinXP and Win2K3, so it is not
        /// a single bit like the Windows members.
        /// </summary>
        [LatestSp(0)]                                   [EsxGuestOsString( "rhel5")]
        LinuxRhel5  = 0x0000F,
        
        /// <summary>
        /// LinuxRhel4 is 0x0001E, the combined bits of Win2K, WinXP, Win2K3 and WinVista.
        /// </summary>
        [LatestSp(0)]                                   [EsxGuestOsString( "rhel4")]
        LinuxRhel4  = 0x0001E,

        [LatestSp(1)]                                   [EsxGuestOsString( "windows7Guest")]
        Windows7    = 0x00040,

        /// <summary>
        /// WindowsServer2008R2, SbsServer2011 and WindowsSecondGeneration share one guest string.
        /// </summary>
        [LatestSp(1)]                                   [EsxGuestOsString( "windows7Server64Guest")]
        WindowsServer2008R2 = 0x00080,

        [LatestSp(0)]                                   [EsxGuestOsString( "windows7Server64Guest")]
        SbsServer2011 = 0x00100,

        [LatestSp(2)]                                   [EsxGuestOsString( "winNetStandardGuest")]
        Windows2003NotSquidEnabled = 0x00200,

        [LatestSp(0)]                                   [EsxGuestOsString( "winXPProGuest")]
        WindowsUsb  = 0x00400,

        [LatestSp(0)]                                   [EsxGuestOsString( "winXPProGuest")]
        WindowsUsbEfi = 0x00800,

        [LatestSp(0)]                                   [EsxGuestOsString( "windows7Server64Guest")]
        WindowsSecondGeneration = 0x01000,

        [LatestSp(0)]                                   [EsxGuestOsString( "otherGuest")]
        Esx         = 0x02000
	}
}

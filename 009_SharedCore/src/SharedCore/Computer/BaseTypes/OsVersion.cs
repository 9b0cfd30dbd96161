using Dravelin.SharedCore.Computer.Attributes;
using Dravelin.SharedCore.Esx;

namespace Dravelin.SharedCore.Computer
{
	public enum OsVersion
	{
        [EsxGuestOsString( "winXPProGuest")]
		Unknown     = 0x00000,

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

        [LatestSp(0)]                                   [EsxGuestOsString( "rhel5")]
        LinuxRhel5  = 0x0000F,
        
        [LatestSp(0)]                                   [EsxGuestOsString( "rhel4")]
        LinuxRhel4  = 0x0001E 
	}
}

using System;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{

	/// <summary>
	/// Summary description for LicenseProtocolResponseLicenseInfo.
	/// </summary>
	[Serializable()]
	[StructLayout(LayoutKind.Sequential, Pack =1)]
	public class LicenseProtocolResponseLicenseInfo
		: LicenseProtocolResponseHeader
	{

		public LicenseServerResponseCode ResponseCode;				//License server response code to a request
		public LicenseRestrictions RestrictionMask;					//Bit mask indicating what restrictions is applied to license.
		public short               TrialDaysLeft;					//Days lef in the trial period
		public short               TrialDaysTotal;					//Total number of trial days
		/// <summary>
		/// Fixed 25-byte inline array; with Pack=1 there is no padding, so field order and every
		/// SizeConst fix the byte layout that follows the header's fields.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst=25)]
		public byte[]              SerialNumber;					//License serial number
		public int 				   sourceSystemsCount;
		/// <summary>
		/// Each of the three int arrays holds eight entries, 32 bytes inline.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst=8)]
		public int[] 			   counters;
		[MarshalAs( UnmanagedType.ByValArray, SizeConst=8)]
		public int[] 			   parameters;
		[MarshalAs( UnmanagedType.ByValArray, SizeConst=8)]
		public int[] 			   countersInitial;

		[MarshalAs( UnmanagedType.ByValArray, SizeConst=128)]
		public byte[]              registeredTo;					//Name of the owner to whom the license was sold

		public LicenseProtocolResponseLicenseInfo():base()
		{
			
		}

	}
}

/*
 * Attribute that can be placed once on a field, carrying one guest OS string that is fixed at
 * construction and exposed read-only.
 */
using System;

namespace Dravelin.SharedCore.Esx
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple=false, Inherited=false)]
	public sealed class EsxGuestOsString : Attribute
	{
		private string guestOs;
		
		public EsxGuestOsString(string guestOs)
		{
			this.guestOs = guestOs;
		}
		
		public string GuestOs
		{
			get
			{
				return this.guestOs;
			}
		}
	}
}

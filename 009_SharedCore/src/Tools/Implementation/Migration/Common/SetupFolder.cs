/*
 * Serializable description of a setup folder: target OS version, architecture, service pack and
 * name, all plain settable values.
 */
using System;
using Dravelin.SharedCore.Computer;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
	[Serializable]
	public class SetupFolder
	{
		private OsVersion operatingSystem;
		public OsVersion OperatingSystem
		{
			get { return operatingSystem; }
			set { operatingSystem = value; }
		}
		
		private OsArchitecture architecture = OsArchitecture.x32;
		public OsArchitecture Architecture
		{
			get
			{
				// A 0 in the field, whether assigned or loaded, reads as x32 and is written back
				// to the field.
				if (architecture == 0)
				{
					architecture = OsArchitecture.x32;
				}
				return architecture;
			}
			set { architecture = value; }
		}

		private int servicePack;
		public int ServicePack
		{
			get { return servicePack; }
			set { servicePack = value; }
		}
		
		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}
}

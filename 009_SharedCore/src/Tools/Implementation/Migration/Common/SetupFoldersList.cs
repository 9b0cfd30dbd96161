/*
 * A serializable list of setup folders whose Get returns the Name of the first entry that matches
 * OS, architecture and service pack exactly, or null when none matches.
 */
using System;
using System.Collections.Generic;
using Dravelin.SharedCore.Computer;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
	[Serializable]
	public class SetupFoldersList:List<SetupFolder>
	{
		public string Get(OsVersion operatingSystem, OsArchitecture architecture, int servicePack)
		{
			foreach (SetupFolder folder in this)
				if (folder.OperatingSystem == operatingSystem && folder.ServicePack == servicePack && folder.Architecture == architecture)
					return folder.Name;
			return null;
		}
	}
}

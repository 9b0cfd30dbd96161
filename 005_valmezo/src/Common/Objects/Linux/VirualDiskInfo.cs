/*
 * Declares an empty type that holds no data and has only a parameterless constructor.
 */
using System.Xml.Serialization;
using Dravelin.Valmezo.Client.Common.Objects;
using Dravelin.SharedCore.Utils;


namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	internal class VirualDiskInfo
	{
		public VirualDiskInfo()
		{
		}
	}
}

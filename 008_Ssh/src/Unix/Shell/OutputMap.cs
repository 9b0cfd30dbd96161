using System.Collections.Generic;

namespace Zalvitec.Unix.Shell
{
	/// <summary>
	/// The parsed output of each command of a <see cref="Chain"/>, or the exception that parsing it raised.
	/// </summary>
	public class OutputMap : Dictionary<ShellCommand, object>
	{
	}
}

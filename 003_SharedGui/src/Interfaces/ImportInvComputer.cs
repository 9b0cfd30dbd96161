using System.Collections.Generic;
using System.Text;

using Dravelin.SharedCore.Net;

namespace Dravelin.SharedGui.Interfaces
{
	/// <summary>
	/// Reads a list of computers from a file of one format.
	/// </summary>
	public interface ImportInvComputer
	{
		/// <summary>
		/// Gets the file dialog filter of the format.
		/// </summary>
		string Filter { get; }

		/// <summary>
		/// Loads the computers from the file.
		/// </summary>
		/// <param name="fileName">File name</param>
		/// <param name="invComputers">The computers read</param>
		/// <returns>Report about the lines that could not be read</returns>
		StringBuilder Load(string fileName, out List<InvComputer> invComputers);
	}
}

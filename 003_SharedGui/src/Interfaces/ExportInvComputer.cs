using System.Collections.Generic;

using Dravelin.SharedCore.Net;

namespace Dravelin.SharedGui.Interfaces
{
	/// <summary>
	/// Writes a list of computers to a file of one format.
	/// </summary>
	public interface ExportInvComputer
	{
		/// <summary>
		/// Gets the file dialog filter of the format.
		/// </summary>
		string Filter { get; }

		/// <summary>
		/// Saves the computers to the file.
		/// </summary>
		/// <param name="fileName">File name</param>
		/// <param name="invComputers">The computers</param>
		void Save(string fileName, List<InvComputer> invComputers);
	}
}

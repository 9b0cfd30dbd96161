/*
 * Attaches a folder path string to a field such as an enum member, read back by
 * InvAttributeParser.LocalExecutableFolder; one per field and not inherited.
 */
using System;

namespace Dravelin.SharedCore.Common
{
	/// <summary>
	/// Specifies path to local tool folder.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public sealed class LocalExecutableFolderAttribute : System.Attribute
	{
		private string folder;

		public LocalExecutableFolderAttribute(string folder)
		{
			this.folder = folder;
		}

		public string Folder
		{
			get { return this.folder; }
		}
	}
}

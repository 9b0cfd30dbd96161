/*
 * Stores a list of file names for a field, given as separate constructor arguments;
 * InvAttributeParser.ToolAdditionalFiles returns the array as stored.
 */
using System;

namespace Dravelin.SharedCore.Common
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public sealed class ToolAdditionalFilesAttribute : System.Attribute
	{
		private string[] fileNames;

		public ToolAdditionalFilesAttribute(params string[] fileNames)
		{
			this.fileNames = fileNames;
		}
        
		public string[] FileNames
		{
			get { return this.fileNames; }
		}
	}
}

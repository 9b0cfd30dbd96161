/*
 * Names the executable file for a field; InvAttributeParser.ToolExecutableFile returns it and
 * throws when a member lacks this attribute.
 */
using System;

namespace Dravelin.SharedCore.Common
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ToolExeFileAttribute : System.Attribute
    {
        private string fileName;

        public ToolExeFileAttribute(string fileName)
        {
            this.fileName = fileName;
        }

        public string FileName
        {
            get { return this.fileName; }
        }
    }
}

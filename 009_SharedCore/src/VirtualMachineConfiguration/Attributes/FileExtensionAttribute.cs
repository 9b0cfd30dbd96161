/*
 * Assembly-internal attribute that attaches one file extension string to a field; it cannot be
 * applied twice to a field and is not inherited.
 */
using System;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class FileExtensionAttribute : System.Attribute
    {
        private string extension;

        public FileExtensionAttribute(string extension)
        {
			this.extension = extension;
        }

        public string Extension
        {
            get { return this.extension; }
        }
    }
}

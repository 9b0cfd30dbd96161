/*
 * Tags a field with one config file extension string, exposed read-only as Extension; one use per
 * field, not inherited.
 */
using System;

using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class ConfigFileExtensionAttribute : Attribute
    {
        private string extension;
        public ConfigFileExtensionAttribute(string extension)
        {
        	this.extension = extension;
        }

        public string Extension
        {
        	get { return extension; }
        }
    }
}

using System;

namespace Dravelin.SharedCore.Computer.Attributes
{
    /// <summary>
    /// Represents a class attribute that specify the file extensions that are supported by each VMware Image format.
    /// </summary>
    /// <example>
    /// The following code is an example of how VmdkImageFormatFlatDual is configured to support the extensions "".vmdk" and "-flat.vmdk".
    /// When multiple extension support is required (as in the example above), overload the class constructor with a params array parameter.
    /// For more information on the params array parameter, see http://msdn2.microsoft.com/en-us/library/w5zay9db(VS.80).aspx
    /// 	[FileExtensionAttribute(".vmdk", "-flat.vmdk")]
    /// 	VmdkImageFormatFlatDual = 0
    /// </example>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class FileExtensionAttribute: Attribute
    {
        /// <summary>
        /// The constructor always overwrites this default with its argument.
        /// </summary>
        private string extension = string.Empty;

        /// <summary>
        /// Initializes a new instance of the FileExtensionAttribute class using its type parameter.
        /// </summary>
        /// <param name="extension">A string that represents the file extension that is being configured with an VMware Image format.</param>
        public FileExtensionAttribute(string extension)
        {
            // Stored as passed, with no check, so a null argument makes Extension return null.
            // AllowMultiple is false, so a field carries one instance.
            this.extension = extension;
        }

        /// <summary>
        /// Gets the file extension that is currently configured.
        /// </summary>
        public string Extension
        {
            get { return this.extension; }
        }
    }
}

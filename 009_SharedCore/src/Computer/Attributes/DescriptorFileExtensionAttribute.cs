using System;

namespace Dravelin.SharedCore.Computer.Attributes
{
    /// <summary>
    /// descriptor file extension
    /// </summary>
    [AttributeUsage( AttributeTargets.Field, AllowMultiple = false, Inherited = false )]
    public sealed class DescriptorFileExtensionAttribute : Attribute
    {
        /// <summary>
        /// /// <see cref="extension"/>
        /// </summary>
        private string extension;

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptorFileExtensionAttribute"/> class.
        /// </summary>
        /// <param name="extension">descriptor file extension.</param>
        public DescriptorFileExtensionAttribute( string extension )
        {
            // The value is stored as given, with no check for null or empty, so code that reads
            // Extension must handle either.
            this.extension = extension;
        }

        /// <summary>
        /// Gets extension.
        /// </summary>
        public string Extension
        {
            get { return extension; }
        }
    }
}

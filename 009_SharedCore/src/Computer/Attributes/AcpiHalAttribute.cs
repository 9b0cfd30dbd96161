using System;

namespace Dravelin.SharedCore.Computer.Attributes
{
    /// <summary>
    /// Tells whether a HAL type is an ACPI HAL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class AcpiHalAttribute : Attribute
    {
        private bool acpiHal;

        /// <summary>
        /// Initializes a new instance of the AcpiHalAttribute class.
        /// </summary>
        /// <param name="acpiHal">true for an ACPI HAL.</param>
        public AcpiHalAttribute(bool acpiHal)
        {
            // Set only here. There is no setter, and AllowMultiple=false gives each HalType member
            // a single value.
            this.acpiHal = acpiHal;
        }

        /// <summary>
        /// Gets whether the HAL type is an ACPI HAL.
        /// </summary>
        public bool AcpiHal
        {
            get { return this.acpiHal; }
        }
    }
}

using System;

namespace Dravelin.SharedCore.Computer.Attributes
{
    /// <summary>
    /// Names the HAL types recommended for a VM type: one for sources with a non-ACPI HAL, one for ACPI ones.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class RecommendedHalTypeAttribute : Attribute
    {
        /// <summary>
        /// With AllowMultiple=false, each field holds exactly one pair of recommendations.
        /// </summary>
        private HalType acpiHalType;
        private HalType nonAcpiHalType;

        /// <summary>
        /// Initializes a new instance of the RecommendedHalTypeAttribute class.
        /// </summary>
        /// <param name="nonAcpiHalType">HAL type recommended when the source has a non-ACPI HAL.</param>
        /// <param name="acpiHalType">HAL type recommended when the source has an ACPI HAL.</param>
        public RecommendedHalTypeAttribute(HalType nonAcpiHalType, HalType acpiHalType)
        {
            // The constructor takes the non-ACPI type first, then the ACPI type. Swapping the
            // arguments at a use site compiles and silently swaps the recommendations.
            this.acpiHalType = acpiHalType;
            this.nonAcpiHalType = nonAcpiHalType;
        }

        /// <summary>
        /// Gets the HAL type recommended when the source has an ACPI HAL.
        /// </summary>
        public HalType AcpiHalType
        {
            get { return this.acpiHalType; }
        }

        /// <summary>
        /// Gets the HAL type recommended when the source has a non-ACPI HAL.
        /// </summary>
        public HalType NonAcpiHalType
        {
            get { return this.nonAcpiHalType; }
        }
    }
}

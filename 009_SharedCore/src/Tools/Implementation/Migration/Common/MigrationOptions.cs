/*
 * Reads metadata that is attached as attributes to enum members. Callers use it to ask a VmType
 * for its file extensions and recommended HAL type, to group HalType members by their AcpiHal
 * flag, and to list the VM types that an enum value maps to. Every lookup goes through
 * GetAttributes, which uses reflection to find the enum field by the member's name. A missing
 * attribute yields null or HalType.Undefined instead of an exception.
 */
using System;
using System.Collections.Generic;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Attributes;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    public static class MigrationOptions
    {
        #region Helpers

        /// <summary>
        /// Finds the enum field whose name matches ToString(), so enumValue must be a single named
        /// member. A combined or undefined value has no such field, so GetField returns null and
        /// the chained call throws. When the field carries no matching attribute,
        /// GetCustomAttributes returns an empty array, not null.
        /// </summary>
        private static object[] GetAttributes(Enum enumValue, Type attributeType)
        {
            return enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(attributeType, false);
        }

        private static Attribute GetAttribute(Enum enumValue, Type attributeType)
        {
            object[] attributes = GetAttributes(enumValue, attributeType);
            // Only the first matching attribute is returned; any further ones are ignored.
            return attributes != null && attributes.Length > 0 ? (Attribute)attributes[0] : null;
        }

        #endregion

        public static string GetFileExtension(VmType vmType)
        {
            var attribute = (FileExtensionAttribute)GetAttribute(vmType, typeof(FileExtensionAttribute));

            if (attribute == null)
                return null;

            return attribute.Extension;
        }

        public static string GetDescriptorFileExtension(VmType vmType)
        {
            var attribute = (DescriptorFileExtensionAttribute)GetAttribute(vmType, typeof(DescriptorFileExtensionAttribute));

            if (attribute == null)
                return null;

            return attribute.Extension;
        }

        /// <summary>
        /// Uses the caller's ACPI flag to choose between the two HalType values named on the
        /// VmType's attribute. Returns Undefined when the VmType has no
        /// RecommendedHalTypeAttribute.
        /// </summary>
        public static HalType GetRecommendedHalType(bool acpiHal, VmType vmType)
        {
            var attribute = (RecommendedHalTypeAttribute)GetAttribute(vmType, typeof(RecommendedHalTypeAttribute));

            if (attribute != null)
            {
                if (acpiHal)
                {
                    return attribute.AcpiHalType;
                }

                return attribute.NonAcpiHalType;
            }

            return HalType.Undefined;
        }

        /// <summary>
        /// Makes the same choice, but takes the ACPI flag from the source HalType's own
        /// AcpiHalAttribute. If either attribute is missing, the result is Undefined.
        /// </summary>
        public static HalType GetRecommendedHalType(HalType sourceHalType, VmType vmType)
        {
            var attribute = (RecommendedHalTypeAttribute)GetAttribute(vmType, typeof(RecommendedHalTypeAttribute));

            if (attribute != null)
            {
                var sourceHalAttribute = (AcpiHalAttribute)GetAttribute(sourceHalType, typeof(AcpiHalAttribute));

                if (sourceHalAttribute != null)
                {
                    if (sourceHalAttribute.AcpiHal)
                    {
                        return attribute.AcpiHalType;
                    }

                    return attribute.NonAcpiHalType;
                }

                return HalType.Undefined;
            }

            return HalType.Undefined;
        }

        /// <summary>
        /// Returns every HalType member whose AcpiHal flag matches the source's, including the
        /// source itself, in the order Enum.GetValues gives them (ascending by underlying value).
        /// Members without the attribute are skipped. Returns null when the source itself has no
        /// AcpiHalAttribute.
        /// </summary>
        public static HalType[] GetCompatibleHalTypes(HalType sourceHalType)
        {
            var attribute = (AcpiHalAttribute)GetAttribute(sourceHalType, typeof(AcpiHalAttribute));

            if (attribute != null)
            {
                List<HalType> compatibleHalTypes = new List<HalType>();

                AcpiHalAttribute at;
                foreach (HalType halType in Enum.GetValues(typeof(HalType)))
                {
                    at = (AcpiHalAttribute)GetAttribute(halType, typeof(AcpiHalAttribute));

                    if (at != null && at.AcpiHal == attribute.AcpiHal)
                    {
                        compatibleHalTypes.Add(halType);
                    }
                }

                return compatibleHalTypes.ToArray();
            }

            return null;
        }

        public static VmType[] GetVmTypes(Enum enumValue)
        {
            return GetVmTypes(enumValue, OsVersion.Unknown);
        }

        /// <summary>
        /// Collects the VmType of each VmTypeAttribute on the member, dropping any attribute whose
        /// UnsupportedOsVersions contains osVersion; a null list excludes nothing. The one-argument
        /// overload passes OsVersion.Unknown, so it drops only attributes that list Unknown.
        /// </summary>
        public static VmType[] GetVmTypes(Enum enumValue, OsVersion osVersion)
        {
            object[] attributes = GetAttributes(enumValue, typeof(VmTypeAttribute));

            if (attributes != null)
            {
                List<VmType> resultList = new List<VmType>();

                for (int i = 0; i < attributes.Length; i++)
                {
                    VmTypeAttribute attribute = (VmTypeAttribute)attributes[i];

                    if (attribute.UnsupportedOsVersions == null ||
                        Array.IndexOf(attribute.UnsupportedOsVersions, osVersion) == -1)
                    {
                        resultList.Add(attribute.VmType);
                    }
                }

                return resultList.ToArray();
            }

            return null;
        }

        /// <summary>
        /// True whenever NeedsPreparingAttribute is present on the member; the attribute's contents
        /// are not read.
        /// </summary>
        public static bool GetNeedsPreparingFlag(Enum enumValue)
        {
            return GetAttribute(enumValue, typeof(NeedsPreparingAttribute)) != null;
        }
    }
}

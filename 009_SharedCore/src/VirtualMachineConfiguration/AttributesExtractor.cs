using System;
using Dravelin.SharedCore.Computer.Attributes;
using Dravelin.SharedCore.VirtualMachineConfiguration.Attributes;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration
{
    /// <summary>
    /// Class defines static methods that gives other classes information about attributes.
    /// </summary>
    class AttributesExtractor
    {
        /// <summary>
        /// Gets all custom attributes of current type attribute.
        /// </summary>
        /// <param name="enumValue">Enum that exports current type</param>
        /// <param name="attributeType">Type of custom attribute</param>
        /// <returns>All custom attributes for enum value, or null, if not exists</returns>
        public static object[] GetAttributes(Enum enumValue, Type attributeType)
        {
            // Finds the enum member's field by its name and reads only attributes declared on it
            // (inherit is false). A value that is not a single defined member, such as a cast
            // integer or a flags combination, has no such field, so GetField returns null and this
            // line throws.
            return enumValue.GetType().GetField(enumValue.ToString()).
                GetCustomAttributes(attributeType, false);
        }

        /// <summary>
        /// Gets first custom attribute of current position
        /// </summary>
        /// <param name="enumValue">Enum that exports current type</param>
        /// <param name="attributeType">Type of custom attribute</param>
        /// <returns>First matched attribute for current enum value, if attributes not found method returns null</returns>
        public static Attribute GetAttribute(Enum enumValue, Type attributeType)
        {
            object[] attributes = GetAttributes(enumValue, attributeType);
            // Only the first match is returned; further attributes of the same type on the member
            // are ignored.
            if (attributes != null && attributes.Length > 0)
                return (Attribute)attributes[0];
            return null;
        }

        /// <summary>
        /// Gets file extension that matches to machine of current type
        /// </summary>
        /// <param name="vmType">Type of machine</param>
        /// <returns>Extension of machine files like ".vmdk"</returns>
        public static string GetFileExtension(VmKind vmType)
        {
            FileExtensionAttribute attribute = (FileExtensionAttribute)
                GetAttribute(vmType, typeof(FileExtensionAttribute));
            // A VmKind member without this attribute yields null rather than an empty string, so
            // callers must check the result.
            if (attribute == null)
                return null;
            
            return attribute.Extension;
        }

        /// <summary>
        /// Gets file extension that used by machine of current type to store it configuration
        /// </summary>
        /// <param name="vmType">Type of machine</param>
        /// <returns>Extension files of machine configuration, ".vmx" for example</returns>
        public static string GetConfigFileExtension(VmKind vmType)
        {
            ConfigFileExtensionAttribute attribute = (ConfigFileExtensionAttribute)
                GetAttribute(vmType, typeof(ConfigFileExtensionAttribute));
            // Null when the VmKind member lacks the attribute.
            if (attribute == null)
                return null;

            return attribute.Extension;
        }
    }
}

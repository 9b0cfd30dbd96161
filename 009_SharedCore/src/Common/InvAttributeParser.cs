/*
 * Reads marker attributes off individual enum members: each method turns the value into its member
 * name, fetches that field by reflection and inspects attributes of one type, and the methods
 * differ only in what they return and what they do when the attribute is absent.
 */
using System;
using System.Reflection;


namespace Dravelin.SharedCore.Common
{
    public static class InvAttributeParser
    {
        public static string LocalExecutableFolder(Enum value)
        {
            Type type = value.GetType();

            // A value that is not a single named member, such as a combination of flags, has no
            // field of that name, so GetField returns null and the next line throws
            // NullReferenceException.
            FieldInfo field = type.GetField(value.ToString());
            object[] attributes = field.GetCustomAttributes(typeof(LocalExecutableFolderAttribute), false);
			if (attributes != null && attributes.Length > 0)
			{
				return ((LocalExecutableFolderAttribute)attributes[0]).Folder;
			}
			return null;
        }

        public static bool SupportsProtocol(Enum value)
        {
            Type type = value.GetType();

            FieldInfo field = type.GetField(value.ToString());
            object[] attributes = field.GetCustomAttributes(typeof(SupportProtocolAttribute), false);
			// The attribute carries no data; its presence alone means true.
			return (attributes != null && attributes.Length > 0);
        }

        public static string ToolExecutableFile(Enum value)
        {
            Type type = value.GetType();

            FieldInfo field = type.GetField(value.ToString());
            object[] attributes = field.GetCustomAttributes(typeof(ToolExeFileAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                return ((ToolExeFileAttribute)attributes[0]).FileName;
            }

            // Unlike the other readers, a missing executable attribute is an error: it is logged
            // and then thrown.
            InvException re = new InvException(
                string.Format("{0}.{1} doesn't have {2} attribute.",
                    type, value, typeof(ToolExeFileAttribute)));
            Log.Error(re);
            throw re;
        }

        public static string[] ToolAdditionalFiles(Enum value)
        {
            Type type = value.GetType();

            FieldInfo field = type.GetField(value.ToString());
            object[] attributes = field.GetCustomAttributes(typeof(ToolAdditionalFilesAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                return ((ToolAdditionalFilesAttribute)attributes[0]).FileNames;
            }
            // An absent attribute gives an empty array, so callers can iterate without a null
            // check.
            return new string[0];
        }
    }
}

/*
 * Marker attributes for a custom serializer: SerializedName gives a field or class another name,
 * and NonSerializable excludes a field. The protected base constructor means only subclasses can
 * be applied.
 */
using System;

namespace Dravelin.SharedCore.Serialization
{
    public class ConductAttribute : Attribute
    {
        protected ConductAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class SerializedNameAttribute : ConductAttribute
    {
        public string Name;

        public SerializedNameAttribute(string name)
        {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class NonSerializableAttribute : ConductAttribute
    {
        public NonSerializableAttribute()
        {
        }
    }
}

/*
 * Resolves types by class name, builds instances and finds fields by name, returning Type and
 * FieldInfo.
 */
using System;
using System.Reflection;

namespace Dravelin.SharedCore.Serialization
{
    public interface IObjectsFactory
    {
        Type GetType(string className);
        Object Construct(Type type);
        FieldInfo ExtractField(Type type, string fieldName);
    }
}

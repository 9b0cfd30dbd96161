/*
 * Resolves class names to types within registered assembly and namespace pairs, and builds for
 * each resolved type a table of its instance fields keyed by serialized name. GetType fills the
 * type and field caches on first lookup; ExtractField reads the field cache and falls back to
 * plain reflection for types it never resolved. Construct creates instances through a
 * parameterless constructor of any visibility.
 */
using System;
using System.Collections.Generic;
using System.Reflection;


namespace Dravelin.SharedCore.Serialization
{
    public class ObjectsFactory : IObjectsFactory
    {
        protected static Type[] noTypes = new Type[0];
        protected static object[] noParams = new object[0];

        #region Class Interfaces
        public ObjectsFactory(Assembly assembly, string objectNS)
        {
            AddNamespaceEntry(assembly, objectNS);
        }
        #endregion


		#region Public Interfaces
		public virtual object Construct(Type type)
		{
			if (type != null)
			{
				// Looks for an instance constructor taking no arguments, public or not; a type
				// without one, or a null type, yields null instead of an exception.
				ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, noTypes, null);

				if (constructor != null)
					return constructor.Invoke(noParams);
			}
			return null;
		}

        public void AddNamespaceEntry(Assembly assembly, string objectNS)
        {
            AssemblyEntry entry;
            entry.assembly = assembly;
            // A trailing dot is added so GetType can append a bare class name: namespace A.B and
            // class C give A.B.C.
            entry.nameSpace = objectNS + ".";
            namespaces.Add(entry);
        }

        private struct AssemblyEntry
        {
            public Assembly assembly;
            public string nameSpace;
        }

        /// <summary>
        /// Searched in insertion order; the first assembly that contains the name wins.
        /// </summary>
        private List<AssemblyEntry> namespaces = new List<AssemblyEntry>();
		#endregion


		#region Overrides
        private class ClassInformation
        {
            public string ClassName;
            public Type Type;
        }

        private Dictionary<String, ClassInformation> classMap = new Dictionary<String, ClassInformation>();


        private class FieldInformation
        {
            public string FieldName;
            public FieldInfo FieldInfo;
        }
        private Dictionary<Type, Dictionary<string, FieldInformation>> fieldMap = new Dictionary<Type, Dictionary<string, FieldInformation>>();


        public virtual Type GetType(string className)
        {
            ClassInformation classInfo;
            // A cache hit returns immediately; a name not found in any entry is not cached, so
            // each miss searches every entry again.
            if (classMap.TryGetValue(className, out classInfo))
                return classInfo.Type;

            foreach (AssemblyEntry entry in namespaces)
            {
                Type type = entry.assembly.GetType(entry.nameSpace + className);
                if (type != null)
                {
                    classInfo = new ClassInformation();
                    classInfo.ClassName = className;
                    classInfo.Type = type;
                    Dictionary<string, FieldInformation> fieldDict = new Dictionary<string, FieldInformation>();
                    // Walks from the type up to, but excluding, object; DeclaredOnly gives each
                    // level's own fields once, and derived levels come first.
                    for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    {
                        FieldInfo[] fields = t.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                        foreach (FieldInfo field in fields)
                        {
                            string fieldName = field.Name;

                            bool serializable = true;
                            // NonSerializable drops the field at once, while SerializedName
                            // replaces the key used for it; with both present the field is dropped
                            // whichever comes first.
                            object[] attributes = field.GetCustomAttributes(typeof(ConductAttribute), true);
                            if (attributes != null && attributes.Length > 0)
                            {
                                foreach (ConductAttribute attribute in attributes)
                                {
                                    NonSerializableAttribute nonSerializableAttribute = attribute as NonSerializableAttribute;
                                    if (nonSerializableAttribute != null)
                                    {
                                        serializable = false;
                                        break;
                                    }
                                    SerializedNameAttribute serializedNameAttribute = attribute as SerializedNameAttribute;
                                    if (serializedNameAttribute != null)
                                    {
                                        fieldName = serializedNameAttribute.Name;
                                    }
                                }
                            }
                            // First key wins: for class B : A where both declare a field named id,
                            // B's field is kept and A's is skipped, as is any later field renamed
                            // to a key already taken.
                            if (serializable && !fieldDict.ContainsKey(fieldName))
                            {
                                FieldInformation fieldInfo = new FieldInformation();
                                fieldInfo.FieldName = fieldName;
                                fieldInfo.FieldInfo = field;
                                fieldDict.Add(fieldName, fieldInfo);
                            }
                        }
                    }
                    fieldMap.Add(type, fieldDict);
                    classMap.Add(className, classInfo);
                    return type;
                }
            }
            return null;
        }

        public virtual FieldInfo ExtractField(Type type, string fieldName)
        {
            Dictionary<string, FieldInformation> fieldDict;

            // For a resolved type the answer comes only from the cache, so an excluded or renamed
            // field name yields null. Other types use GetField, which finds non-public fields
            // declared on the type itself but not private ones of base classes.
            if (fieldMap.TryGetValue(type, out fieldDict))
            {
                FieldInformation fieldInformation;
                if (fieldDict.TryGetValue(fieldName, out fieldInformation))
                {
                    return fieldInformation.FieldInfo;
                }
            }
            else
            {
		        return type.GetField(fieldName, (BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance));
            }
            return null;
        }
		#endregion
    }
}

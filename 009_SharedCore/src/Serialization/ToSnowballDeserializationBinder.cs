using System;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.Serialization;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Serialization
{
    /// <summary>
    /// Maps serialized type names that no longer resolve onto types of the same short name in
    /// SharedCore, SharedGui or vcclient.
    /// </summary>
    public class ToSnowballDeserializationBinder : SerializationBinder
    {
        private static Assembly[] assemblies = null;

        /// <summary>
        /// Regular expression for extracting class names with full namespaces included.
        /// </summary>
        private static readonly Regex dravelinTypeRegex = new Regex(@"Dravelin\.[A-Za-z0-9\.]+");

        /// <summary>
        /// Regular expression for extracting class names from XML arrays.
        /// </summary>
        private static readonly Regex bracketedTypeRegex = new Regex(@"\[[^\[\]]+\]");

        /// <summary>
        /// Resolves passed assemblyName and typeName into a serializable type 
        /// (for our task works with assembly names SharedCore, SharedGui and vcclient only).
        /// </summary>
        /// <param name="assemblyName">Name of assembly containing the desired type</param>
        /// <param name="typeName">Full classname</param>
        /// <returns>.Net serializable type</returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type retType = null;

            try
            {
                // The name is first tried exactly as serialized; the search below runs only when
                // that fails.
                retType = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
                if (retType == null)
                {
                    Match m = dravelinTypeRegex.Match(typeName);
                    //Check for Hyper-Migrate type exceptions.
                    if (m.Success && m.Groups.Count == 1)   //if Dravelin.* class declaration
                    {
                        // The assemblies are loaded once, on the first name that needs them; if a
                        // load throws, the list stays null and the next call tries again.
                        if (assemblies == null)
                            assemblies = new Assembly[]{Assembly.Load("SharedCore"), Assembly.Load("SharedGui"), Assembly.Load("vcclient")};

                        //Extracting class name from full class namespace.
                        string[] nameParts = m.Groups[0].Value.Split('.');
                        // Only the last segment is kept, so "Dravelin.A.B.Foo" gives "Foo", and
                        // the first type with that short name is taken, in assembly order.
                        string className = nameParts[nameParts.Length - 1];

                        bool typeFound = false;
                        //Searching type in possible project assemblies.
                        foreach (Assembly asm in assemblies)
                        {
                            foreach (Type t in asm.GetTypes())
                            {
                                //Change exception type to solid type and exception assembly to current project one.
                                if (t.Name.Equals(className))
                                {
                                    // Generic arguments appear in brackets; the first innermost
                                    // bracket is replaced by the found type's assembly-qualified
                                    // name.
                                    Match arMatch = bracketedTypeRegex.Match(typeName);
                                    if (arMatch.Success)
                                    {
                                        //We need to process not-serializable array type.
                                        if (arMatch.Groups.Count != 1)
                                        {
                                            Log.Error("Type not parsed: " + typeName + ".  Assembly: " + assemblyName);
                                        }
                                        else
                                        {
                                            typeName = typeName.Replace(arMatch.Groups[0].Value, "[" + t.AssemblyQualifiedName + "]");
                                            Log.Debug(arMatch.Groups[0].Value + " replaced by [" + t.FullName + "]");
                                        }
                                    }
                                    else
                                    {
                                        // For a plain type the whole Dravelin name is swapped and
                                        // the found assembly's name appended, so Type.GetType
                                        // loads it from there.
                                        typeName = typeName.Replace(m.Groups[0].Value, t.FullName) + ", " + asm.FullName;
                                        Log.Debug(m.Groups[0].Value + " replaced by " + t.FullName);
                                    }
                                    typeFound = true;
                                    break;
                                }
                            }

                            if (typeFound)
                                break;
                        }
                        // In the bracketed case the outer name carries no assembly, so it resolves
                        // only from mscorlib or the calling assembly; with no type found typeName
                        // is unchanged.
                        retType = Type.GetType(typeName);
                    }
                    else
                    {
                        Log.Error("Type not parsed: " + typeName + ".  Assembly: " + assemblyName);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and gives a null type to the caller.
                Log.Error(e);
            }
            return retType;
        }
    }
}

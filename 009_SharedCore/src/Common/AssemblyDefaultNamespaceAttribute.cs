/*
 * Assembly-level attribute that holds one namespace string, given to the constructor and readable
 * through DefaultNamespace. AttributeUsage allows it only once per assembly, and it is not
 * inherited.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Security;

namespace Dravelin.SharedCore.Common
{
    /// <summary>
    /// Corresponds Assembly Default Namespace
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class AssemblyDefaultNamespaceAttribute : Attribute
    {
        #region Fields

        /// <summary>
        /// Set only by the constructor and never changed afterwards. No check is made, so a null
        /// argument is stored as given.
        /// </summary>
        private String defaultNamespace;

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Construct an <see cref="AssemblyDefaultNamespaceAttribute"/> instance
        /// </summary>
        /// <param name="defaultNamespace">Default namespace of the assembly</param>
        public AssemblyDefaultNamespaceAttribute(String defaultNamespace)
        {
            this.defaultNamespace = defaultNamespace;
        }
        #endregion // Constructor
        #region Public Members
        public String DefaultNamespace
        {
            get { return defaultNamespace; }
        }

        #endregion // Public Members
    }
}

/*
 * Class-level attribute that declares a dependency on a path on an ESX host, tagged with the host
 * flavors it supports. The flavors default to Esx3xx. Equality adds a flavor comparison to the
 * base attribute's check, and ToString lists the alias, flavors and path.
 */
using System;

namespace Zalvitec.Unix.Shell
{
    [AttributeUsage(
        AttributeTargets.Class,
        Inherited = true,
        AllowMultiple = true)]
    public class EsxHostDependencyAttribute : DependencyAttribute
    {
        private EsxHostFlavors supportedFlavors;

        public EsxHostDependencyAttribute(string path)
            : base(path)
        {
            Path = path;
            Supported = EsxHostFlavors.Esx3xx;
        }

        public EsxHostFlavors Supported
        {
            get
            {
                return supportedFlavors;
            }
            set
            {
                supportedFlavors = value;
            }
        }

        public bool Equals(EsxHostDependencyAttribute other)
        {
            return base.Equals(other) && Supported == other.Supported;
        }

        public override string ToString()
        {
             return String.Format(
                "{0}(Alias = {1}, Supported = {2}, Path = {3})",
                GetType().Name, Alias, Supported, Path
            );
        }
    }
}

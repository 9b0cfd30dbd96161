/*
 * Class-level attribute that declares a dependency identified by a SHA-1 sum. The sum is passed to
 * the DependencyAttribute constructor and also kept in its own property. Because that property's
 * setter rejects null or empty values, the constructor throws on them as well.
 */
using System;

namespace Zalvitec.Unix.Shell
{
    [AttributeUsage(
        AttributeTargets.Class,
        Inherited = true,
        AllowMultiple = true)]
    public class CustomEmbeddedDependencyAttribute : DependencyAttribute
    {
        private string sha1;

        public CustomEmbeddedDependencyAttribute(string sha1sum) :
            base (sha1sum)
        {
            Sha1Sum = sha1sum;
        }

        public string Sha1Sum
        {
            get
            {
                return sha1;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Cannot be null or empty", "Sha1Sum");
                }

                sha1 = value;
            }
        }

        public override string ToString()
        {
             return String.Format(
                "{0}(Alias = {1}, Sha1Sum = {2}, Path = {3})",
                GetType().Name, Alias, Sha1Sum, Path
            );
        }
    }
}

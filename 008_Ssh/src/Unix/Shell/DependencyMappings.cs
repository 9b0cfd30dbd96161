/*
 * An ordered list of DependencyMapping values that skips duplicates on insert and supports lookup
 * by command and alias. Duplicates are judged by DependencyMapping's Equals through List.Contains.
 * Both Add and the lookup scan the whole list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zalvitec.Unix.Shell
{
    public class DependencyMappings
        : IEnumerable<DependencyMapping>
    {
        private List<DependencyMapping> mappings;

        public DependencyMappings()
        {
            this.mappings = new List<DependencyMapping>();
        }

        public DependencyMappings(IEnumerable<DependencyMapping> items)
            : this()
        {
            AddRange(items);
        }

        public void Add(DependencyMapping item)
        {
            // Contains is a linear scan, so AddRange over n items costs O(n²) comparisons.
            if (!this.mappings.Contains(item))
                this.mappings.Add(item);
        }

        public void AddRange(IEnumerable<DependencyMapping> items)
        {
            foreach (DependencyMapping item in items)
                Add(item);
        }

        IEnumerator<DependencyMapping> IEnumerable<DependencyMapping>.GetEnumerator()
        {
            return mappings.GetEnumerator();
        }

        /// <summary>
        /// A foreach over a DependencyMappings variable binds to this non-generic method, so the
        /// items come out as object unless the loop variable is typed.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return mappings.GetEnumerator();
        }

        public DependencyMapping this[ShellCommand command, string alias]
        {
            get
            {
                // Returns the first match, or the type's default if none matches. The alias is
                // compared with ordinal string equality, and a mapping whose Command is null
                // throws here.
                return mappings.Find(dm => dm.Command.Equals(command) && dm.Alias == alias);
            }
        }
    }
}

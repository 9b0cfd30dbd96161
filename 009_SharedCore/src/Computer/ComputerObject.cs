using System;

namespace Dravelin.SharedCore.Computer
{
    /// <summary>
    /// Base of the parts of a computer (disks, operating system, memory): each has a name.
    /// </summary>
    [Serializable]
    public abstract class ComputerObject
    {
        private string name;

        /// <summary>
        /// The name is not checked. LogicalDisk passes an empty string, and callers may also pass
        /// null.
        /// </summary>
        protected ComputerObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Gets or sets the name of the object, e.g. "C:" for a logical disk.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
    }
}

using System;

namespace Dravelin.SharedCore.Computer
{
    /// <summary>
    /// A processor of a computer.
    /// </summary>
    [Serializable]
    public class Processor : ComputerObject
    {
        /// <summary>
        /// Stored as given. No range is enforced, so values outside 0 to 100 pass through
        /// unchanged.
        /// </summary>
        private int loadPercentage;

        public Processor(string name) : base(name)
        {
        }

        /// <summary>
        /// Gets or sets the load of the processor, in percent.
        /// </summary>
        public int LoadPercentage
        {
            get { return this.loadPercentage; }
            set { this.loadPercentage = value; }
        }
    }
}

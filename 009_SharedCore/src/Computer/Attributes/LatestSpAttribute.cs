using System;

namespace Dravelin.SharedCore.Computer.Attributes
{
    /// <summary>
    /// Determines the most updated Service Pack that is supported for certain Os versions.
    /// </summary>
    /// <example>
    /// The following code is an example of how WindowsXp (Professional and Home) and Windows2000 are configured to have
    /// the Service Pack value 3.
    /// 	/// <summary>
    /// 	/// Sets the most updated Service Pack number to 3.
    /// 	/// </summary>
    /// 	[LatestSpAttribute(3)]
    /// 	WindowsXp = 5,
    /// 
    /// 	/// <summary>
    /// 	/// Sets the most updated Service Pack number to 3.
    /// 	/// </summary>
    /// 	[LatestSpAttribute(3)]
    /// 	Windows2000 = 8,
    /// </example>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple=false, Inherited=false)]
    public sealed class LatestSpAttribute : Attribute
    {
        /// <summary>
        /// The constructor always overwrites this default with its argument.
        /// </summary>
        private int number = 0;

        /// <summary>
        /// Initializes a new instance of the LatestSpAttribute class using its number parameter.
        /// </summary>
        /// <param name="number">An integer that determines the Service Pack number.</param>
        public LatestSpAttribute(int number)
        {
            // No range check is made. A zero or negative number is stored as given and returned by
            // Number.
            this.number = number;
        }

        /// <summary>
        /// Returns an integer with the Service Pack number.
        /// </summary>
        public int Number
        {
            get { return this.number; }
        }
    }
}

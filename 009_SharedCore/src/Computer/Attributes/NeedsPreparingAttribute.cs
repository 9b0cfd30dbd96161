using System;

namespace Dravelin.SharedCore.Computer.Attributes
{
    /// <summary>
    /// Corresponds Field that requires special preparing, for example, WMI data or something else
    /// Preparing itself is infrustructure specific and should be resolved in this context by 
    /// prepare certain property
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class NeedsPreparingAttribute : Attribute
    {
        /// <summary>
        /// Marker only. It carries no data, so preparing code can only go by whether the attribute
        /// is present on a field.
        /// </summary>
        public NeedsPreparingAttribute()
        {

        }
    }
}

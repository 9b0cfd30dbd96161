namespace Dravelin.SharedGui.Common
{
    /// <summary>
    /// Interface for control with <see cref="Active"/> property to check.
    /// </summary>
    public interface IActiveControl
    {
        /// <summary>
        /// Is control active?
        /// </summary>
        bool Active { get; set;}
    }
}

namespace Dravelin.SharedGui.Common
{
    /// <summary>
    /// Interface for object that can look different when theme changes.
    /// </summary>
    public interface IStyleSupport
    {
        /// <summary>
        /// Apply another style settings.
        /// </summary>
        void ApplyStyle();
    }
}

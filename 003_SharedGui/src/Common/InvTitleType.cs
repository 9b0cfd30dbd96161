namespace Dravelin.SharedGui.Common
{
    /// <summary>
    /// Difference colors of title control
    /// </summary>
    public enum InvTitleType
    {
        /// <summary>
        /// Title with green background
        /// </summary>
        Green,

        /// <summary>
        /// Title with blue background
        /// </summary>
        Blue,

        /// <summary>
        /// Title with low background
        /// </summary>
        Low,

        /// <summary>
        /// Title with centered background
        /// </summary>
        Center
    }
}

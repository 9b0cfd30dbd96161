namespace Dravelin.SharedGui.Common.Filters
{
    /// <summary>
    /// Type of button highlighting.
    /// </summary>
    internal enum InvButtonHighlightType
    {
        /// <summary>
        /// Button is not highlighted.
        /// </summary>
        None,

        /// <summary>
        /// Button is highlighted when the mouse cursor is over.
        /// </summary>
        Hover,

        /// <summary>
        /// Button is highlighted all the times (default button).
        /// </summary>
        Default,

        /// <summary>
        /// Highlighting of a button under the mouse cursor (drawn as <see cref="Hover"/>).
        /// </summary>
        Shadow = Hover,

        /// <summary>
        /// Highlighting of the default button (drawn as <see cref="Default"/>).
        /// </summary>
        Dashes = Default
    }
}

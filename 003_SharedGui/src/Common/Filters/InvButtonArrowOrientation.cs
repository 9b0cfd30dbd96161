namespace Dravelin.SharedGui.Common.Filters
{
    /// <summary>
    /// Orientation of button arrow.
    /// </summary>
    internal enum InvButtonArrowOrientation
    {
        /// <summary>
        /// Button with arrow directed to left.
        /// </summary>
        Left,

        /// <summary>
        /// Button with arrow directed to right.
        /// </summary>
        Right,

        /// <summary>
        /// Button with arrow directed to up.
        /// </summary>
        Up,

        /// <summary>
        /// Button with arrow directed to down.
        /// </summary>
        Down
    }
}

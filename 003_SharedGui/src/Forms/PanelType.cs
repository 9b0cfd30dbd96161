namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Panel possition.
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// Panel on left side.
        /// </summary>
        Left,

        /// <summary>
        /// Panel on right side.
        /// </summary>
        Right,

        /// <summary>
        /// First panel of the container (on left side).
        /// </summary>
        Panel1 = Left
    }
}

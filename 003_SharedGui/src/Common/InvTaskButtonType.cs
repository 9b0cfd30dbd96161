namespace Dravelin.SharedGui.Common
{
    /// <summary>
    /// Type of task button.
    /// </summary>
    public enum InvTaskButtonType
    {
        /// <summary>
        /// 'Start' button.
        /// </summary>
        Start,

        /// <summary>
        /// 'Stop' button.
        /// </summary>
        Stop,

        /// <summary>
        /// 'Properties' button.
        /// </summary>
        Properties,

        /// <summary>
        /// 'Monitor' button.
        /// </summary>
        Monitor
    }
}

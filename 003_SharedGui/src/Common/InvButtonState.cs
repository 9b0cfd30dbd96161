using Infragistics.Win;
using Dravelin.SharedGui.Common.Filters;

namespace Dravelin.SharedGui.Common
{
    /// <summary>
    /// State of BUTTON control.
    /// </summary>
    public enum InvButtonState
    {
        /// <summary>
        /// BUTTON is enabled.
        /// </summary>
        Normal = 110,

        /// <summary>
        /// Mouse cursor is over BUTTON.
        /// </summary>
        Hover = 104,

        /// <summary>
        /// BUTTON is pressed.
        /// </summary>
        Pressed = 112,

        /// <summary>
        /// BUTTON is disabled.
        /// </summary>
        Disabled = 100,

        /// <summary>
        /// BUTTON is enabled (drawn as <see cref="Normal"/>).
        /// </summary>
        Enabled = Normal,

        /// <summary>
        /// Mouse cursor is over BUTTON (drawn as <see cref="Hover"/>).
        /// </summary>
        HotTracked = Hover
    }
}

using Infragistics.Win;
using Dravelin.SharedGui.Common.Drawing;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Represents a list of values for the drop-down cells of a grid, with the application's style.
    /// </summary>
    public class InvValueList : ValueList
    {
        /// <summary>
        /// Initializes a new instance of <see cref="InvValueList"/> class.
        /// </summary>
        public InvValueList()
        {
            // Only the fore colour is styled; other appearance values keep the ValueList defaults.
            this.Appearance.ForeColor = InvColor.ControlText;
        }
    }
}

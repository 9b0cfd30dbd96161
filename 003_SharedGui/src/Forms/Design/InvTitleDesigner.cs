/*
 * Designer for the title control that leaves it at most locked, so it cannot be moved or resized
 * in the designer.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace Dravelin.SharedGui.Forms.Design
{
    /// <summary>
    /// Designer for <see cref="InvTitle"/> control.
    /// </summary>
    internal class InvTitleDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                // ANDing with Locked drops every move and size flag, so the result is either
                // Locked or no rules at all.
                return base.SelectionRules & SelectionRules.Locked;
            }
        }
    }
}

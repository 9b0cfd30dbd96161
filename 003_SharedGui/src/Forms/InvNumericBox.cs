using System.ComponentModel;
using Infragistics.Win.UltraWinEditors;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Represents a box for whole numbers with the application's style.
    /// </summary>
    public class InvNumericBox : UltraNumericEditor, IStyleSupport, IActiveControl
    {
        private bool active = true;
        private bool enabled = true;

        /// <summary>
        /// Initializes a new instance of <see cref="InvNumericBox"/> class.
        /// </summary>
        public InvNumericBox()
        {
            // Style is applied only when GuiUtility.RuntimeMode is true; otherwise the editor
            // keeps its own font and colors.
            if (GuiUtility.RuntimeMode)
            {
                this.ApplyStyle();
            }
        }

        /// <seealso cref="IStyleSupport.ApplyStyle"/>
        public virtual void ApplyStyle()
        {
            this.Font = InvFont.Regular;
            this.ForeColor = InvColor.ControlText;
            this.BackColor = InvColor.ControlBackground;
        }

        /// <summary>
        /// Gets or sets whether the box is in active state.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Active
        {
            get { return this.active; }
            // Both flags are passed by reference, so GuiUtility.SetControlActiveState can update
            // the stored active and enabled state in one call.
            set { GuiUtility.SetControlActiveState(this, value, ref this.active, ref this.enabled); }
        }
    }
}

using System.ComponentModel;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Represents a push button with the application's style.
    /// </summary>
    public class InvButton : UltraButton, IStyleSupport, IActiveControl
    {
        #region Fields

        private bool active = true;
        private bool enabled = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InvButton"/> class.
        /// </summary>
        public InvButton()
        {
            // Style is applied only at run time. In the designer the button keeps the library's
            // defaults.
            if (GuiUtility.RuntimeMode)
            {
                // Tuning comes before styling. Both are virtual and called from the constructor,
                // so overrides run before a derived constructor's body.
                this.TuneControl();
                this.ApplyStyle();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Applies the specific settings of the button.
        /// </summary>
        protected virtual void TuneControl()
        {
            // Themes are turned off so the operating system's look does not replace the soft
            // button style and the appearance colors.
            this.SupportThemes = false;
            this.ShowFocusRect = false;
            this.ShowOutline = false;
            this.ButtonStyle = UIElementButtonStyle.ButtonSoft;
        }

        /// <seealso cref="IStyleSupport.ApplyStyle"/>
        public virtual void ApplyStyle()
        {
            this.Font = InvFont.Regular;
            this.Appearance.ForeColor = InvColor.ControlText;
            this.Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the button is in active state.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Active
        {
            get { return this.active; }
            // The helper keeps both the active and the enabled flags, so both are passed by
            // reference.
            set { GuiUtility.SetControlActiveState(this, value, ref this.active, ref this.enabled); }
        }

        /// <summary>
        /// Gets whether the button is the default button of its form.
        /// </summary>
        [Browsable(false)]
        public new bool IsDefault
        {
            // Hides the base member and is not shown in the property grid.
            get { return base.IsDefault; }
        }

        /// <seealso cref="System.Windows.Forms.Control.DefaultSize"/>
        protected override Size DefaultSize
        {
            // A new button is 75 by 22 pixels unless sized otherwise.
            get { return new Size(75, 22); }
        }

        #endregion
    }
}

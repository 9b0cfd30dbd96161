/*
 * A group box built on UltraGroupBox that, when GuiUtility.RuntimeMode is true, switches to flat,
 * non-themed drawing and takes its font and colors from InvFont and InvColor. The constructor
 * creates the component container, then runs TuneControl and ApplyStyle in that order. ApplyStyle
 * is public and virtual, so it can be run again or extended. It calls UpdateEnabledAppearance,
 * which picks the border color from Enabled as it stands at that moment.
 */
using Infragistics.Win.Misc;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;
using System.Windows.Forms;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Represents group box control with special style.
    /// </summary>
    public class InvGroupBox : UltraGroupBox, IStyleSupport
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InvGroupBox"/> class.
        /// </summary>
        public InvGroupBox() : base()
        {
            this.InitializeComponent();
            // When RuntimeMode is false, neither tuning nor styling runs and the control keeps the
            // base defaults.
            this.CustomInitialization();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Performs additional initialization at runtime.
        /// </summary>
        private void CustomInitialization()
        {
            if (GuiUtility.RuntimeMode)
            {
                // Both calls are virtual and run from the constructor, so a derived override
                // executes before the derived class's own constructor body.
                this.TuneControl();
                this.ApplyStyle();
            }
        }

        /// <summary>
        /// Applies the specific styles for group box.
        /// </summary>
        protected virtual void TuneControl()
        {
            this.SupportThemes = false;
            this.FlatMode = true;
        }

        #endregion

        #region IStyle Member

        public virtual void ApplyStyle()
        {
            this.Font = InvFont.Regular;
            this.UpdateEnabledAppearance();
            this.Appearance.BackColor = InvColor.FormBackground; 
            this.HeaderAppearance.ForeColor = InvColor.ControlText;
            this.HeaderAppearance.ForeColorDisabled = InvColor.ControlTextDisabled;
        }

        protected virtual void UpdateEnabledAppearance()
        {
            // Example: if the box is disabled when ApplyStyle runs, the content border gets
            // ControlBorderDisabled. Otherwise it gets ControlBorder.
            this.ContentAreaAppearance.BorderColor = this.Enabled ? InvColor.ControlBorder : InvColor.ControlBorderDisabled;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components is created only in InitializeComponent, so the null check guards disposal
            // if construction stopped before it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}

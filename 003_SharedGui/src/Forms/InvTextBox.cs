/*
 * A text input built on the UltraTextEditor that gives itself the shared font and color scheme.
 * The constructor runs the designer-style setup first, then tunes the editor and applies the
 * style, but only in runtime mode. Background, border and text colors follow Enabled through
 * UpdateEnabledAppearance, which runs again whenever Enabled changes outside design mode.
 * Right-side editor buttons get a background image drawn by the shared button renderer. Active is
 * handled by GuiUtility, using the active and enabled fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

using Dravelin.SharedGui.Utils;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Common.Filters;

namespace Dravelin.SharedGui.Forms {

    /// <summary>
    /// Text inputt control
    /// </summary>
    public class InvTextBox : UltraTextEditor, IStyleSupport, IActiveControl {

        private IContainer components;

        #region Constructors

        public InvTextBox() {
            InitializeComponent();
            CustomInitialization();
        }

        /// <summary>
        /// Skipped outside runtime mode, so the designer shows the control without these behavior
        /// and style settings.
        /// </summary>
        private void CustomInitialization() {
            if (GuiUtility.RuntimeMode) {
                TuneControl();
                ApplyStyle();
            }
        }

        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #region Styling and appearance

        protected virtual void TuneControl() {
            // Obtain the new behavior by employing ignore UI Manager
            // logic in the WinFormsUIManager base class
            // This will ensures that, when the UltraWinFormManager is added to the form at design time, 
            // the templates will not be automatically applied to your controls
            this.SupportThemes = false;
            this.FlatMode = true;
            // Keeps the editor in edit mode at all times rather than only when it has focus.
            this.AlwaysInEditMode = true;
        }

        public virtual void ApplyStyle() {
            this.Font = InvFont.Regular;
            UpdateEnabledAppearance();
            this.Appearance.BackColorDisabled = InvColor.ControlBackgroundDisabled;
            this.Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;

            // set up Right button
            foreach (EditorButtonBase button in ButtonsRight) {
                // Image and text color are picked from Enabled at the time ApplyStyle runs;
                // OnEnabledChanged does not repeat this loop, so buttons keep the state from the
                // last ApplyStyle call.
                button.Appearance.ImageBackground = GetBackground(Enabled ? InvButtonState.Normal : InvButtonState.Disabled);
                button.Appearance.ForeColor = Enabled ? InvExtendedColor.ButtonText : InvExtendedColor.ButtonTextDisabled;
                button.Appearance.BackColorDisabled = InvColor.ControlBackgroundDisabled;
                button.Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;
                button.Appearance.BackColor = InvColor.ControlBackground;
            }
        }

        private Image GetBackground(InvButtonState state) {
            // The bitmap takes the whole control's size, e.g. 120x22, not the button's own size,
            // and a new one is drawn for each button on each call.
            Image btnImage = new Bitmap(this.Width, this.Height);
            using(Graphics g = Graphics.FromImage(btnImage)) {
                InvButtonRenderer.DrawBackground(g, new Rectangle(0, 0, this.Width, this.Height), state);
            }
            return btnImage;
        }

        protected virtual void UpdateEnabledAppearance() {
            this.Appearance.BackColor = Enabled ? InvColor.ControlBackground : InvColor.ControlBackgroundDisabled;
            this.Appearance.BorderColor = Enabled ? InvColor.ControlBorder : InvColor.ControlBorderDisabled;
            this.Appearance.ForeColor = Enabled ? InvColor.ControlText : InvColor.ControlTextDisabled;
        }

        #endregion

        #region IActiveControl members
        bool active = true;
        /// <summary>
        /// Passed by reference along with active to GuiUtility.SetControlActiveState, so that call
        /// can change both fields.
        /// </summary>
        bool enabled = true;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Active {
            get {
                return active;
            }
            set {
                GuiUtility.SetControlActiveState(this, value, ref active, ref enabled);
            }
        }

        #endregion
        #region ModifyControl
        protected override void OnEnabledChanged(EventArgs e) {
            // Skipped in design mode, in line with CustomInitialization, so the designer does not
            // get runtime colors.
            if(!DesignMode) {
                UpdateEnabledAppearance();
            }
            base.OnEnabledChanged(e);
        }
        #endregion
    }
}

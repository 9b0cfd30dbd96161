/*
 * A Panel that takes the form background color and can draw a 1-pixel border at runtime. When the
 * border is shown, the padding is set to 1 so docked children do not paint over it. The Active
 * state is kept in a field that GuiUtility updates by reference.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms {
    /// <summary>
    /// Обёртка панели <see cref="System.Windows.Forms.Panel"/>
    /// </summary>
    public class InvPanel : Panel, IStyleSupport, IActiveControl {
        private IContainer components;
        private bool showBorder;

        /// <summary>
        /// Component setup runs first; double buffering and styling follow, and both only at
        /// runtime.
        /// </summary>
        public InvPanel() {
            InitializeComponent();
            SetRenderingOptions();
            CustomInitialization();
        }

        private void SetRenderingOptions()
        {
            if (GuiUtility.RuntimeMode)
            {
                DoubleBuffered = true;
            }
        }

        private void CustomInitialization()
        {
            if (GuiUtility.RuntimeMode)
            {
                ApplyStyle();
            }
        }

        /// <summary>
        /// Устанавливает стиль оформления контрола
        /// </summary>
        public virtual void ApplyStyle()
        {
            BackColor = InvColor.FormBackground;
        }

        /// <summary>
        /// Starts active; the setter gives the field to GuiUtility by reference, which decides how
        /// and whether it changes.
        /// </summary>
        private bool active = true;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool Active
        {
            get { return active; }
            set
            {
                GuiUtility.SetControlActiveState(this, value, ref active);
            }
        }

        /// <summary>
        /// Определяет, должен ли быть отображён бордюр контрола (1 пиксель).
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        public bool ShowBorder {
            get { return showBorder; }
            set {
                showBorder = value;
                // In the designer only the flag changes; at runtime the padding becomes 1 on each
                // side, or returns to DefaultPadding when the border is off.
                if (!DesignMode)
                {
                    Padding = showBorder ? new Padding(1, 1, 1, 1) : DefaultPadding;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            if (showBorder)
            {
				// The rectangle ends at Width-1 and Height-1 so the 1-pixel line stays inside the
				// client area. It is drawn before base.OnPaint so Paint handlers draw over it.
				e.Graphics.DrawRectangle(new Pen(InvColor.ControlBorder), 0, 0, Width - 1, Height - 1);
            }
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }
    }
}

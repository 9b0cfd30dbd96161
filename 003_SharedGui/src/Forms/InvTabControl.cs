/*
 * An UltraTabControl that at runtime switches to flat, unthemed drawing and applies the shared
 * font and colors. TuneControl runs before ApplyStyle, and both are virtual so subclasses can
 * change the defaults.
 */
using System.ComponentModel;
using Infragistics.Win.UltraWinTabControl;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms {
    /// <summary>
    /// Обёртка для элемента управления UltraTabControl
    /// </summary>
    public class InvTabControl : UltraTabControl, IStyleSupport {
        private IContainer components;

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }

        public InvTabControl() {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            // The designer keeps the stock look; tuning and styling apply only at runtime.
            if (GuiUtility.RuntimeMode)
            {
                TuneControl();
                ApplyStyle();
            }
        }

        /// <summary>
        /// Метод для вызова после объявления UltraTabControl, с целью изменения настроек контрола по умолчанию.
        /// </summary>
        protected virtual void TuneControl() {
            // Themes are turned off so the control's own flat drawing and the Appearance colors
            // set in ApplyStyle are used instead of system visuals.
            SupportThemes = false;
            FlatMode = true;
        }

        /// <summary>
        /// Устанавливает стиль оформления контрола
        /// </summary>
        public virtual void ApplyStyle() {
            Font = InvFont.Regular;
            Appearance.BackColor = InvColor.FormBackground;
            Appearance.ForeColor = InvColor.ControlText;
        }
    }
}

namespace Dravelin.SharedGui.Forms
{
    #region References

    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinEditors;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Common.Filters;
    using Dravelin.SharedGui.Utils;

    #endregion

    /// <summary>
    /// Provides an enhanced <see cref="UltraDateTimeEditor"/> control that 
    /// handles <see cref="InvFont"/> and <see cref="InvColor"/> values.
    /// </summary>
    public partial class InvDateBox : UltraDateTimeEditor, IStyleSupport, IActiveControl
    {
        #region Initialization

        /// <summary>
        /// InitializeComponent must run before CustomInitialization, which relies on its setup.
        /// </summary>
        public InvDateBox()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            // Tuning, filters and style are applied only at run time, in this order.
            if (GuiUtility.RuntimeMode)
            {
                TuneControl();

                InitCustomFilters();

                ApplyStyle();
            }
        }

        /// <summary>
        /// Called by <see cref="CustomInitialization"/> in order to set the default properties.
        /// </summary>
        protected virtual void TuneControl()
        {
            // NOTE: Visual styles makes inconsistent rendering behaviours, 
            //       we prefer to apply a custom visual styling and avoid 
            //       all default visual styles
            SupportThemes = false;

            // Flat mode works with the custom draw filter and the themes turned off.
            FlatMode = true;

            // ButtonStyle
            ButtonStyle = UIElementButtonStyle.VisualStudio2005Button;

            // DropDownCalendarAlignment
            DropDownCalendarAlignment = DropDownListAlignment.Left;

            // Nullable
            Nullable = false;

            // PromptChar
            PromptChar = ' ';
        }

        /// <summary>
        /// Called by <see cref="CustomInitialization"/> in order to set the custom filters.
        /// </summary>
        protected virtual void InitCustomFilters()
        {
            // Creation filters
            // N/A

            // Draw filters
            DrawFilter = new InvEditBoxDrawFilter();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hidden from the designer and never serialized into form code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Active
        {
            get
            {
                return active;
            }
            set
            {
                // The active and enabled flags are both kept by the shared helper.
                GuiUtility.SetControlActiveState(this, value, ref active, ref enabled);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Overloaded. Applies the control <see cref="InvFont"/> 
        /// and <see cref="InvColor"/> values.
        /// </summary>
        public virtual void ApplyStyle()
        {
            // Font
            this.Font = InvFont.Regular;

            // BorderColor
            UpdateEnabledAppearance();

            // BackColor / ForeColor
            Appearance.BackColor = InvColor.ControlBackground;
            // Disabled colors are set so a disabled box keeps the application's palette.
            Appearance.BackColorDisabled = InvColor.ControlBackgroundDisabled;
            Appearance.ForeColor = InvColor.ControlText;
            Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;
        }

        /// <summary>
        /// Updates the <see cref="IStyleSupport"/> appearance 
        /// properties depending on current <see cref="UltraDateTimeEditor.Enabled"/> state.
        /// </summary>
        protected virtual void UpdateEnabledAppearance()
        {
            // BorderColor
            Appearance.BorderColor = Enabled ? InvColor.ControlBorder : InvColor.ControlBorderDisabled;
        }

        #endregion

        #region Event Handlers

        #region Overrides

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Refreshes the border color whenever Enabled changes at run time. This runs before
            // the base method, so EnabledChanged handlers already see the new border.
            if (!DesignMode)
            {
                UpdateEnabledAppearance();
            }
            base.OnEnabledChanged(e);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // Every mouse move redraws the whole control so hover states update. This costs one
            // repaint per move.
            Invalidate();

            base.OnMouseMove(e);
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Both flags start true, matching a new control that is enabled and active.
        /// </summary>
        private bool active = true;
        private bool enabled = true;

        #endregion
    }
}

namespace Dravelin.SharedGui.Forms
{
    #region References

    using System.Windows.Forms;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinSchedule;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Common.Filters;
    using Dravelin.SharedGui.Utils;

    #endregion

    /// <summary>
    /// Provides an enhanced <see cref="UltraDayView"/> control that 
    /// handles <see cref="InvFont"/> and <see cref="InvColor"/> values.
    /// </summary>
    public partial class InvDayView : UltraDayView, IStyleSupport
    {
        #region Initialization

        /// <summary>
        /// InitializeComponent must run before CustomInitialization.
        /// </summary>
        public InvDayView()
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
        /// Called by <see cref="CustomInitialization"/> in order to set the defaults.
        /// </summary>
        protected virtual void TuneControl()
        {
            // NOTE: Visual styles makes inconsistent rendering behaviours, 
            //       we prefer to apply a custom visual styling and avoid 
            //       all default visual styles
            this.SupportThemes = false;

            // Flat mode together with themes turned off leaves the look to the draw filter.
            this.FlatMode = true;
        }

        /// <summary>
        /// Called by <see cref="CustomInitialization"/> in order to set the custom filters.
        /// </summary>
        protected virtual void InitCustomFilters()
        {
            // Creation filters
            this.CreationFilter = new InvScrollableControlCreationFilter();

            // Draw filters
            this.DrawFilter = new InvScrollableControlDrawFilter();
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

            // BackColor / BorderColor / ForeColor
            base.Appearance.BackColor = InvColor.ControlBackground;
            // The border uses the same color as the other controls.
            base.Appearance.BorderColor = InvColor.ControlBorder;
            base.Appearance.ForeColor = InvColor.ControlText;

            // NOTE: This Appearance cannot be applied using BackColor and ForeColor directly
            GuiTypeConverter.GetFontData(base.TimeSlotDescriptorAppearance.FontData, InvFont.RegularBig);

            // The time slot descriptors use the same colors as the body of the view.
            base.TimeSlotDescriptorAppearance.BackColor = InvColor.ControlBackground;
            base.TimeSlotDescriptorAppearance.BorderColor = InvColor.ControlBorder;
            base.TimeSlotDescriptorAppearance.ForeColor = InvColor.ControlText;
        }

        #endregion
    }
}

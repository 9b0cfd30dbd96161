namespace Dravelin.SharedGui.Forms
{
    #region References

    using System.Windows.Forms;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinListView;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Common.Filters;
    using Dravelin.SharedGui.Utils;

    #endregion

    /// <summary>
    /// Provides an enhanced <see cref="UltraListView"/> control that 
    /// handles <see cref="InvFont"/> and <see cref="InvColor"/> values.
    /// </summary>
    public partial class InvListView : UltraListView, IStyleSupport
    {
        #region Initialization

        /// <summary>
        /// Styling runs from the constructor. Overrides of TuneControl and InitCustomFilters run
        /// before a derived constructor body.
        /// </summary>
        public InvListView()
        {
            InitializeComponent();
            CustomInitialization();
        }

        /// <summary>
        /// Overloaded. Applies the control <see cref="InvFont"/> 
        /// and <see cref="InvColor"/> values.
        /// </summary>
        public void ApplyStyle()
        {
            // Font
            Font = InvFont.Regular;

            // BackColor / BorderColor / ForeColor
            Appearance.BackColor = InvColor.ControlBackground;
            // The border colour shows because TuneControl sets a solid border style.
            Appearance.BorderColor = InvColor.ControlBorder;
            Appearance.ForeColor = InvColor.ControlText;
        }

        private void CustomInitialization()
        {
            // Skipped in the designer. TuneControl runs first so flat mode and the border style
            // are in place before the draw filter and colours are applied.
            if (GuiUtility.RuntimeMode)
            {
                TuneControl();

                InitCustomFilters();

                ApplyStyle();
            }
        }

        /// <summary>
        /// Called by <see cref="CustomInitialization"/> in order to set the default values.
        /// </summary>
        protected virtual void TuneControl()
        {
            // NOTE: Visual styles makes inconsistent rendering behaviours, 
            //       we prefer to apply a custom visual styling and avoid 
            //       all default visual styles
            SupportThemes = false;

            FlatMode = true;

            BorderStyle = UIElementBorderStyle.Solid;
        }

        /// <summary>
        /// Called by <see cref="CustomInitialization"/> in order to set the custom filters.
        /// </summary>
        protected virtual void InitCustomFilters()
        {
            // Creation filters
            // N/A

            // Draw filters
            DrawFilter = new InvScrollableControlDrawFilter();
        }

        #endregion

        #region Properties

        #endregion

        #region Methods

        #endregion
    }
}

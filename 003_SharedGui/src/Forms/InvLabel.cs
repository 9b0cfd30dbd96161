namespace Dravelin.SharedGui.Forms
{
    #region References

    using System.Drawing;
    using System.Windows.Forms;
    using Infragistics.Win.Misc;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Utils;

    #endregion

    /// <summary>
    /// Provides an enhanced <see cref="UltraLabel"/> control that 
    /// handles <see cref="InvFont"/> and <see cref="InvColor"/> values.
    /// </summary>
    public partial class InvLabel : UltraLabel, IStyleSupport
    {
        #region Initialization

        /// <summary>
        /// The virtual TuneControl and ApplyStyle run from this constructor. Overrides therefore
        /// execute before a derived constructor body, when derived fields still hold default
        /// values.
        /// </summary>
        public InvLabel()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            // The designer gets the plain UltraLabel defaults.
            if (GuiUtility.RuntimeMode)
            {
                TuneControl();

                ApplyStyle();
            }
        }

        /// <summary>
        /// Called from <see cref="CustomInitialization"/> in order to tune default settings.
        /// </summary>
        protected virtual void TuneControl()
        {
            // Themes stay on here, unlike InvGrid and InvListView, which turn them off.
            SupportThemes = true;

            FlatMode = true;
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
            Font = InvFont.Regular;

            // BackColor
            BackColor = Color.Transparent;

            // ForeColor
            Appearance.ForeColor = InvColor.ControlText;
            Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;
        }

        #endregion
    }
}

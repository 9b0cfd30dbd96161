namespace Dravelin.SharedGui.Forms
{
    #region References

    using Infragistics.Win;
    using Infragistics.Win.UltraWinMaskedEdit;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Common.Filters;
    using Dravelin.SharedGui.Utils;
    using SharedCore.Utils;
    using System;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Provides an enhanced <see cref="UltraMaskedEdit"/> control that 
    /// handles <see cref="InvFont"/> and <see cref="InvColor"/> values.
    /// </summary>
    public partial class InvTimeBox : UltraMaskedEdit, IStyleSupport, IActiveControl
    {
        #region Initialization

        public InvTimeBox()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            if (GuiUtility.RuntimeMode)
            {
                // Settings come first, then the draw filter, then the style. ApplyStyle reads
                // Enabled to choose the border color.
                TuneControl();

                InitCustomFilters();

                ApplyStyle();
            }
        }

        /// <summary>
        /// Called from <see cref="CustomInitialization"/> in order to tune default settings.
        /// </summary>
        protected virtual void TuneControl()
        {
            // NOTE: Visual styles makes inconsistent rendering behaviours, 
            //       we prefer to apply a custom visual styling and avoid 
            //       all default visual styles
            SupportThemes = false;

            // This applies only at run time, together with the custom draw filter and the colors
            // from ApplyStyle.
            FlatMode = true;

            SpinButtonDisplayStyle = SpinButtonDisplayStyle.OnRight;

            // Nullable
            Nullable = false;

            // EditAs
            EditAs = EditAsType.Time;

            // PromptChar
            PromptChar = ' ';

            // SpinWrap
            SpinWrap = true;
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
            Font = InvFont.Regular;

            // BorderColor
            UpdateEnabledAppearance();

            // BackColor / ForeColor
            Appearance.BackColor = InvColor.ControlBackground;
            Appearance.BackColorDisabled = InvColor.ControlBackgroundDisabled;
            Appearance.ForeColor = InvColor.ControlText;
            Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;
        }

        /// <summary>
        /// Updates the <see cref="IStyleSupport"/> appearance 
        /// properties depending on current <see cref="UltraMaskedEdit.Enabled"/> state.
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
            // The border color follows Enabled only at run time, which matches how ApplyStyle is
            // applied.
            if (!DesignMode)
            {
                UpdateEnabledAppearance();
            }
            base.OnEnabledChanged(e);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // Every mouse move repaints the whole control, so the draw filter runs on each move.
            Invalidate();

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Blank time sections are filled from the current time before base validation. For
        /// example, at 14:05:09 with only the hour typed as 9, the result is 9:05:09.
        /// </summary>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            // We only check sections that identify time values and 
            // set these section to current time as fallback
            foreach (SectionBase s in Sections)
            {
                EditSectionBase esb = s as EditSectionBase;
                // Literal and other non-edit sections are skipped, and sections that already hold
                // text keep what was typed.
                if (esb != null && String.IsNullOrEmpty(esb.GetText()))
                {
                    if (esb is HourSection)
                    {
                        // Check whether the date has an AM/PM designator
                        esb.SetText(DateTime.Now.ToString(
                            CultureInfo.DateTimeFormat.ShortTimePattern.IndexOf('h') != -1 ? "%h" : "%H"));
                    }
                    else if (esb is MinuteSection)
                    {
                        // "%m" gives the minute without a leading zero, e.g. 5 rather than 05. The
                        // % makes a single specifier a custom format.
                        esb.SetText(DateTime.Now.ToString("%m"));
                    }
                    else if (esb is SecondSection)
                    {
                        // "%s" gives the second without a leading zero, as with the minute.
                        esb.SetText(DateTime.Now.ToString("%s"));
                    }
                    else if (esb is AMPMSection)
                    {
                        // Resolve AM / PM
                        esb.SetText(DateTime.Now.Hour < 12
                                        ? CultureInfo.DateTimeFormat.AMDesignator
                                        : CultureInfo.DateTimeFormat.PMDesignator);
                    }
                }
            }

            // Base validation runs on the completed sections.
            base.OnValidating(e);
        }

        #endregion

        #endregion

        #region Fields

        private bool active = true;
        private bool enabled = true;
        #endregion
    }
}

namespace Dravelin.SharedGui.Forms
{
    #region References

    using System.ComponentModel;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinSchedule;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Utils;

    #endregion

    /// <summary>
    /// Provides an enhanced <see cref="UltraCalendarLook"/> control that 
    /// handles <see cref="InvFont"/> and <see cref="InvColor"/> values.
    /// </summary>
    public class InvCalendarLook : UltraCalendarLook, IStyleSupport
    {
        #region Initialization

        /// <summary>
        /// Both constructors run InitializeComponent before CustomInitialization.
        /// </summary>
        public InvCalendarLook()
        {
            InitializeComponent();
            CustomInitialization();
        }

        public InvCalendarLook(IContainer container)
        {
            // Added first so the container disposes this component along with its others.
            container.Add(this);

            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            // Colors are set only at run time. In the designer the library's values stay.
            if (GuiUtility.RuntimeMode)
            {
                ApplyStyle();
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
            // NOTE: The calendar look control doesn't accept fonts by its own.
            //       Fonts depends on the control, for instance, in a monthview it
            //       only takes effects in day headers.
            MonthHeaderAppearance.BackColor = InvColor.ControlBorder;
            // The header's border has the same color as its background, so the border does not
            // stand out.
            MonthHeaderAppearance.BorderColor = InvColor.ControlBorder;
            MonthHeaderAppearance.ForeColor = InvColor.ControlText;

            DayAppearance.ForeColor = InvColor.ControlText;

            DayHeaderAppearance.BackColor = InvColor.ControlBorder;
            DayHeaderAppearance.ForeColor = InvColor.ControlText;

            DayOfWeekHeaderAppearance.BorderColor = InvColor.ControlBorder;

            // Trailing days from the neighboring months use the disabled text color.
            TrailingDayAppearance.ForeColor = InvColor.ControlTextDisabled;

            // Saturday and Sunday get the holiday color in both their day cells and their headers.
            DaysOfWeekLook[DayOfWeekEnum.Saturday].Appearance.ForeColor = InvExtendedColor.CalendarTextHoliday;
            DaysOfWeekLook[DayOfWeekEnum.Saturday].HeaderAppearance.ForeColor = InvExtendedColor.CalendarTextHoliday;
            DaysOfWeekLook[DayOfWeekEnum.Sunday].Appearance.ForeColor = InvExtendedColor.CalendarTextHoliday;
            DaysOfWeekLook[DayOfWeekEnum.Sunday].HeaderAppearance.ForeColor = InvExtendedColor.CalendarTextHoliday;
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // Disposes the components only when they exist and only on the disposing path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Auto-Generated Code

        private void InitializeComponent()
        {
        }

        #endregion

        #region Components

        private IContainer components;

        #endregion
    }
}

// Stand-in for Infragistics (NetAdvantage WinForms): the schedule of Infragistics.Win.UltraWinSchedule.
// UltraCalendarInfo holds the appointments and the selected days; UltraMonthViewMulti (a MonthCalendar)
// selects days; UltraDayView is a plain day list (a ListBox) of the appointments on the selected days,
// in time order; the Delete key deletes the selected appointment through BeforeAppointmentsDeleted.
// Appointments are not dragged in the list, so AfterAppointmentsMoved and BeforeAppointmentResized
// never fire.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    #region Enums, event args and delegates

    public enum ResizeMode { Default, None, Horizontal, Vertical, Both }
    public enum TimeSlotInterval { FiveMinutes = 5, SixMinutes = 6, TenMinutes = 10, FifteenMinutes = 15, ThirtyMinutes = 30, SixtyMinutes = 60 }
    public enum DayOfWeekEnum { Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday }

    public class AfterAppointmentsMovedEventArgs : EventArgs
    {
        public AfterAppointmentsMovedEventArgs(AppointmentsCollection appointments) { Appointments = appointments; }
        public AppointmentsCollection Appointments { get; }
    }

    public class BeforeAppointmentResizedEventArgs : CancelEventArgs { }

    public class BeforeAppointmentsDeletedEventArgs : CancelEventArgs
    {
        public BeforeAppointmentsDeletedEventArgs(AppointmentsCollection appointments)
        {
            Appointments = appointments;
            DisplayPromptMsg = true;
        }

        public AppointmentsCollection Appointments { get; }
        /// <summary>Whether the day view asks before deleting (a handler that asked itself clears it).</summary>
        public bool DisplayPromptMsg { get; set; }
    }

    public delegate void AfterAppointmentsMovedEventHandler(object sender, AfterAppointmentsMovedEventArgs e);
    public delegate void BeforeAppointmentResizedEventHandler(object sender, BeforeAppointmentResizedEventArgs e);
    public delegate void BeforeAppointmentsDeletedEventHandler(object sender, BeforeAppointmentsDeletedEventArgs e);

    #endregion

    #region Calendar info

    /// <summary>An appointment: start and end, subject, and a tag of the caller's own.</summary>
    public class Appointment
    {
        private DateTime start, end;
        private string subject;
        private Appearance appearance;
        internal UltraCalendarInfo Owner;

        public Appointment(DateTime startDateTime, DateTime endDateTime)
        {
            start = startDateTime;
            end = endDateTime;
        }

        public DateTime StartDateTime { get { return start; } set { start = value; Changed(); } }
        public DateTime EndDateTime { get { return end; } set { end = value; Changed(); } }
        public string Subject { get { return subject; } set { subject = value; Changed(); } }
        public object Tag { get; set; }
        public bool Locked { get; set; }
        public Color BarColor { get; set; }
        public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } }

        private void Changed()
        {
            if (Owner != null)
                Owner.OnChanged();
        }
    }

    public class AppointmentsCollection : IEnumerable
    {
        private readonly UltraCalendarInfo owner;
        internal readonly List<Appointment> Items = new List<Appointment>();

        internal AppointmentsCollection(UltraCalendarInfo owner) { this.owner = owner; }

        public int Count { get { return Items.Count; } }
        public Appointment this[int index] { get { return Items[index]; } }

        public Appointment Add(Appointment appointment)
        {
            appointment.Owner = owner;
            Items.Add(appointment);
            if (owner != null)
                owner.OnChanged();
            return appointment;
        }

        public void Remove(Appointment appointment)
        {
            Items.Remove(appointment);
            if (owner != null)
                owner.OnChanged();
        }

        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>The selected days, from <see cref="First"/> to <see cref="Last"/>.</summary>
    public class SelectedDateRanges
    {
        private readonly UltraCalendarInfo owner;

        internal SelectedDateRanges(UltraCalendarInfo owner)
        {
            this.owner = owner;
            First = Last = DateTime.Today;
        }

        public DateTime First { get; private set; }
        public DateTime Last { get; private set; }

        /// <summary>
        /// In this stub Add replaces the one selected range with the given days and keeps only
        /// their dates, unlike Infragistics, where SelectedDateRanges is a collection and Add puts
        /// one more range beside those already selected.
        /// </summary>
        public void Add(DateTime first, DateTime last)
        {
            First = first.Date;
            Last = last.Date;
            owner.OnChanged();
        }
    }

    public class AppointmentsDataBinding
    {
        public Control BindingContextControl { get; set; }
    }

    public class OwnersDataBinding
    {
        public Control BindingContextControl { get; set; }
    }

    /// <summary>The appointments and the selected days that the schedule controls show.</summary>
    public class UltraCalendarInfo : Component
    {
        public UltraCalendarInfo()
        {
            Appointments = new AppointmentsCollection(this);
            SelectedDateRanges = new SelectedDateRanges(this);
            DataBindingsForAppointments = new AppointmentsDataBinding();
            DataBindingsForOwners = new OwnersDataBinding();
        }

        public UltraCalendarInfo(IContainer container) : this()
        {
            container.Add(this);
        }

        public AppointmentsCollection Appointments { get; }
        public SelectedDateRanges SelectedDateRanges { get; }
        public AppointmentsDataBinding DataBindingsForAppointments { get; }
        public OwnersDataBinding DataBindingsForOwners { get; }
        public bool AllowAllDayEvents { get; set; }

        /// <summary>Raised after an appointment or the selected days changed.</summary>
        internal event EventHandler Changed;

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    #endregion

    #region Calendar look

    public class DayOfWeekLook
    {
        public DayOfWeekLook()
        {
            Appearance = new Appearance();
            HeaderAppearance = new Appearance();
        }

        public Appearance Appearance { get; }
        public Appearance HeaderAppearance { get; }
    }

    public class DaysOfWeekLookCollection
    {
        private readonly DayOfWeekLook[] looks = new DayOfWeekLook[7];

        public DayOfWeekLook this[DayOfWeekEnum day]
        {
            get { return looks[(int)day] ?? (looks[(int)day] = new DayOfWeekLook()); }
        }
    }

    /// <summary>The look of the schedule controls; kept only.</summary>
    public class UltraCalendarLook : Component
    {
        public UltraCalendarLook()
        {
            DayAppearance = new Appearance();
            DayHeaderAppearance = new Appearance();
            DayOfWeekHeaderAppearance = new Appearance();
            MonthHeaderAppearance = new Appearance();
            TrailingDayAppearance = new Appearance();
            DaysOfWeekLook = new DaysOfWeekLookCollection();
        }

        public Appearance DayAppearance { get; }
        public Appearance DayHeaderAppearance { get; }
        public Appearance DayOfWeekHeaderAppearance { get; }
        public Appearance MonthHeaderAppearance { get; }
        public Appearance TrailingDayAppearance { get; }
        public DaysOfWeekLookCollection DaysOfWeekLook { get; }
    }

    #endregion

    /// <summary>Months to pick days from (<see cref="MonthCalendar"/>); the picked days become the calendar info's selection.</summary>
    public class UltraMonthViewMulti : MonthCalendar, ISupportInitialize
    {
        private UltraCalendarInfo calendarInfo;
        private Appearance appearance, monthPopupAppearance;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public Appearance MonthPopupAppearance { get { return monthPopupAppearance ?? (monthPopupAppearance = new Appearance()); } }
        public UIElementBorderStyle BorderStyle { get; set; }
        public ContentAlignment CalendarAlign { get; set; }
        public UltraCalendarLook CalendarLook { get; set; }
        public bool FlatMode { get; set; }
        public ResizeMode ResizeMode { get; set; }
        public bool SupportThemes { get; set; }
        public Size MonthDimensions { get { return CalendarDimensions; } set { CalendarDimensions = value; } }

        public UltraCalendarInfo CalendarInfo
        {
            get { return calendarInfo; }
            set
            {
                if (calendarInfo != null)
                    calendarInfo.Changed -= OnCalendarInfoChanged;
                calendarInfo = value;
                if (value != null)
                {
                    value.Changed += OnCalendarInfoChanged;
                    OnCalendarInfoChanged(value, EventArgs.Empty);
                }
            }
        }

        private void OnCalendarInfoChanged(object sender, EventArgs e)
        {
            SelectionRange range = SelectionRange;
            if (range.Start != calendarInfo.SelectedDateRanges.First || range.End != calendarInfo.SelectedDateRanges.Last)
                SetSelectionRange(calendarInfo.SelectedDateRanges.First, calendarInfo.SelectedDateRanges.Last);
        }

        protected override void OnDateChanged(DateRangeEventArgs e)
        {
            base.OnDateChanged(e);
            if (calendarInfo != null)
                calendarInfo.SelectedDateRanges.Add(e.Start, e.End);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>The appointments of the selected days (at most <see cref="MaximumVisibleDays"/>), one line each, in time order.</summary>
    public class UltraDayView : ListBox, ISupportInitialize
    {
        private readonly List<Appointment> shown = new List<Appointment>();
        private UltraCalendarInfo calendarInfo;
        private Appearance appearance, timeSlotDescriptorAppearance;
        private int maximumVisibleDays = 7;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public Appearance TimeSlotDescriptorAppearance { get { return timeSlotDescriptorAppearance ?? (timeSlotDescriptorAppearance = new Appearance()); } }
        public bool AutoAppointmentDialog { get; set; }
        public UltraCalendarLook CalendarLook { get; set; }
        public IUIElementCreationFilter CreationFilter { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool FlatMode { get; set; }
        public bool SupportThemes { get; set; }
        public TimeSlotInterval TimeSlotInterval { get; set; }
        public int MaximumVisibleDays { get { return maximumVisibleDays; } set { maximumVisibleDays = value; ShowAppointments(); } }

        public UltraCalendarInfo CalendarInfo
        {
            get { return calendarInfo; }
            set
            {
                if (calendarInfo != null)
                    calendarInfo.Changed -= OnCalendarInfoChanged;
                calendarInfo = value;
                if (value != null)
                    value.Changed += OnCalendarInfoChanged;
                ShowAppointments();
            }
        }

        public event AfterAppointmentsMovedEventHandler AfterAppointmentsMoved;
        public event BeforeAppointmentResizedEventHandler BeforeAppointmentResized;
        public event BeforeAppointmentsDeletedEventHandler BeforeAppointmentsDeleted;

        /// <summary>The appointment on the line at <paramref name="point"/>, or null.</summary>
        public Appointment GetAppointmentFromPoint(Point point)
        {
            int index = IndexFromPoint(point);
            return index >= 0 && index < shown.Count ? shown[index] : null;
        }

        private void OnCalendarInfoChanged(object sender, EventArgs e)
        {
            ShowAppointments();
        }

        private void ShowAppointments()
        {
            Appointment selected = SelectedIndex >= 0 && SelectedIndex < shown.Count ? shown[SelectedIndex] : null;
            shown.Clear();
            BeginUpdate();
            Items.Clear();
            if (calendarInfo != null)
            {
                DateTime first = calendarInfo.SelectedDateRanges.First;
                DateTime last = calendarInfo.SelectedDateRanges.Last;
                if ((last - first).TotalDays >= maximumVisibleDays)
                    last = first.AddDays(maximumVisibleDays - 1);
                foreach (Appointment appointment in calendarInfo.Appointments)
                    if (appointment.StartDateTime.Date >= first && appointment.StartDateTime.Date <= last)
                        shown.Add(appointment);
                shown.Sort((a, b) => a.StartDateTime.CompareTo(b.StartDateTime));
                foreach (Appointment appointment in shown)
                    Items.Add(appointment.StartDateTime.ToString("g") + "  " + appointment.Subject);
            }
            EndUpdate();
            SelectedIndex = shown.IndexOf(selected);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete && !e.Handled && SelectedIndex >= 0)
                DeleteAppointment(shown[SelectedIndex]);
        }

        /// <summary>Deletes the appointment unless BeforeAppointmentsDeleted cancels or the user declines.</summary>
        private void DeleteAppointment(Appointment appointment)
        {
            if (appointment.Locked)
                return;
            AppointmentsCollection appointments = new AppointmentsCollection(null);
            appointments.Items.Add(appointment);
            BeforeAppointmentsDeletedEventArgs args = new BeforeAppointmentsDeletedEventArgs(appointments);
            if (BeforeAppointmentsDeleted != null)
                BeforeAppointmentsDeleted(this, args);
            if (args.Cancel)
                return;
            if (args.DisplayPromptMsg && MessageBox.Show(this, "Delete the appointment?", Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            calendarInfo.Appointments.Remove(appointment);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
